/*
 * Editor enums for dialogue variables: scope, value type, equations for setting a value and
 * comparisons for reading it. Equals is 0 in both equation enums, so either one defaults to
 * Equals.
 */
namespace DialoguerEditor {
    public enum VariableEditorScopes {
        Global,
        Local
    };

    public enum VariableEditorTypes {
        Boolean,
        Float,
        String
    };

    public enum VariableEditorSetEquation {
        Equals,
        Add,
        Subtract,
        Multiply,
        Divide,
        Toggle
    };

    public enum VariableEditorGetEquation {
        Equals,
        NotEquals,
        GreaterThan,
        LessThan,
        EqualOrGreaterThan,
        EqualOrLessThan
    };
}
