using System.Collections.Generic;

/// <summary>
/// To manage element per character
/// </summary>
public class CharacterElement
{
    #region variables
    private List<Element> _Elements;
    private Element _Weakness;
    private Element _Stronger;
    #endregion variables

    #region properties
    /// <summary>
    /// Get character's element
    /// </summary>
    public List<Element> Elements
    {
        get { return this._Elements; }
    }

    /// <summary>
    /// Get the element that character is weak against
    /// </summary>
    public Element Weakness
    {
        get { return this._Weakness; }
    }

    /// <summary>
    /// Get the element that character is strong
    /// </summary>
    public Element Stronger
    {
        get { return this._Stronger; }
    }
    #endregion properties

    #region public methods
    public CharacterElement()
    {
        this._Elements = new List<Element>();
    }

    /// <summary>
    /// To add new element to character
    /// </summary>
    /// <param name="newElement"></param>
    public void AddElement(Element newElement)
    {
        // Adding several elements keeps only the weakness and strength of the last element added.
        this._Elements.Add(newElement);

        // The last matching circle entry wins; with no match the earlier weakness and strength
        // stay.
        for (int elementIndex = 0; elementIndex < CalberixBackend.Instance.CalberixDatabase.ElementCircleData.Count; elementIndex++)
        {
            if (CalberixBackend.Instance.CalberixDatabase.ElementCircleData.Get(elementIndex).CurrentElement.Equals(newElement))
            {
                this._Stronger = CalberixBackend.Instance.CalberixDatabase.ElementCircleData.Get(elementIndex).StrongerTo;
                this._Weakness = CalberixBackend.Instance.CalberixDatabase.ElementCircleData.Get(elementIndex).WeakerTo;
            }
        }
    }
    #endregion public methods
}
