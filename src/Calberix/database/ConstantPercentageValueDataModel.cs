/*
 * Serializable name/value pair with a float value, starting as an empty name and 0.
 */
namespace Calberix.database
{
    [System.Serializable]
    public class ConstantPercentageValueDataModel
    {
        public string Name;
        public float Value;

        public ConstantPercentageValueDataModel()
        {
            Name = string.Empty;
            Value = 0f;
        }
    }
}
