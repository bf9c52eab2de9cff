/*
 * Pairs one attribute with a float amount, and serves as the list element for a buff's primary and
 * secondary attribute changes.
 */
namespace Calberix.core {
    [System.Serializable]
    public class AttributeValue
    {
        public Attribute AttributeType;
        public float value;

        public AttributeValue()
        {
            AttributeType = Attribute.STR;
            value = 0;
        }

        public AttributeValue(Attribute newAtt, float newValue)
        {
            AttributeType = newAtt;
            value = newValue;
        }
    }
}
