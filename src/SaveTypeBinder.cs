using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

/// <summary>
/// Lets the files that CalberixBackend reads back (saves, settings, key bindings) name only the kinds of type
/// that the game writes to them: its own types, plain values and enums, arrays of these and the lists and
/// dictionaries that hold them. A file that names any other type is refused before an object of it is made.
/// </summary>
public class SaveTypeBinder : SerializationBinder
{
    static readonly HashSet<string> Collections = new HashSet<string>
    {
        "System.Collections.Generic.List`1",
        "System.Collections.Generic.Dictionary`2",
        "System.Collections.Generic.KeyValuePair`2",
        "System.Collections.Generic.GenericEqualityComparer`1",
        "System.Collections.Generic.ObjectEqualityComparer`1",
        "System.Collections.Generic.EnumEqualityComparer`1",
        "System.Collections.Generic.NullableEqualityComparer`1",
        "System.Nullable`1",
    };

    public override Type BindToType(string assemblyName, string typeName)
    {
        Type type = Type.GetType(typeName + ", " + assemblyName);
        if (type == null || !Allowed(type))
        {
            throw new SerializationException("A saved file may not hold " + typeName);
        }
        return type;
    }

    static bool Allowed(Type type)
    {
        if (type.IsArray)
        {
            return Allowed(type.GetElementType());
        }
        if (type.IsGenericType)
        {
            Type definition = type.GetGenericTypeDefinition();
            return (definition.Assembly == typeof(SaveData).Assembly || Collections.Contains(definition.FullName))
                && type.GetGenericArguments().All(Allowed);
        }
        return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime)
            || type.Assembly == typeof(SaveData).Assembly;
    }
}
