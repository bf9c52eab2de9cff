/*
 * Holds the controller preset XML assets, a normal set and a mouse-support set indexed alike. It
 * can write one preset into a ControllerPresets folder under the save path. Create removes that
 * folder with its contents, recreates it, and writes the chosen preset as index.xml, taking the
 * mouse-support asset when GameSetting.MouseSupport is on.
 */
using UnityEngine;
using System.IO;
using TeamUtility.IO;
using Calberix.GameSettings;

public class ControllerPreset : MonoBehaviour
{
    [SerializeField]
    private GameplayInputManager GameplayInputManager;
    public TextAsset[] Presets;
    public TextAsset[] MouseSupportPresets;

    /// <summary>
    /// Set by Create; Delete and DeleteAndCreateFolder act on whatever path is stored here.
    /// </summary>
    private string folderPath = string.Empty;

    private void Create(int index)
    {
        folderPath = CalberixBackend.SavePath + "/ControllerPresets";
        DeleteAndCreateFolder();
        CreateFile(index);
    }

    private void Delete()
    {
        if (Directory.Exists(folderPath))
        {
            Directory.Delete(folderPath, true);
        }
    }

    private void DeleteAndCreateFolder()
    {
        if (Directory.Exists(folderPath))
        {
            Directory.Delete(folderPath, true);
        }

        Directory.CreateDirectory(folderPath);
    }

    private void CreateFile(int index)
    {
        // Index 2 writes "2.xml". The folder was just recreated, so the append flag always starts
        // a new file.
        using (StreamWriter writer = new StreamWriter(folderPath + "/" + index.ToString() + ".xml", true))
        {
            if (GameSetting.MouseSupport)
            {
                writer.Write(MouseSupportPresets[index].ToString());
            }
            else
            {
                writer.Write(Presets[index].ToString());
            }
        }
    }

    public void SetController(int index)
    {
    }

}
