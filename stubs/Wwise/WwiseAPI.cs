// Stand-in for the WwiseAPI namespace of the Wwise Unity integration. It is not Wwise. src/ imports the
// namespace (TutorialPopUp.cs) and uses nothing from it; a namespace exists for the compiler only while it
// holds a type, hence the one empty internal type below.
namespace WwiseAPI
{
    internal static class NamespaceHolder
    {
    }
}
