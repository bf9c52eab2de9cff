/*
 * Serializable pairing of an Attribute with a language ID, which defaults to STR and an empty ID.
 */
using System;

namespace Calberix.core
{
    [Serializable]
    public class AttributeLanguage
    {
        public Attribute Attribute;
        public string LanguageId;

        public AttributeLanguage()
        {
            Attribute = Attribute.STR;
            LanguageId = string.Empty;
        }
    }
}
