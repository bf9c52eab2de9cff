/*
 * Runs an area preview scene. Start gathers area folders and sub-area entries through
 * GetObject.Get, turns the folder paths into names, fills the area dropdown, builds the sub-area
 * list for the default area, and spawns the character model. instantiate removes the previous
 * clone named hasilClone, searches prefab files below the area folder for the selected sub-area
 * name, and instantiates the result under areaHold. Each frame, a left click moves the character
 * to the raycast hit point, and A or D turns it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;
using System.IO;

namespace Calberix.database
{
    public class InstantiateArea : MonoBehaviour
    {
        [SerializeField] Dropdown areaDropDown;
        [SerializeField] Dropdown subAreaDropDown;
        private UnityEngine.Object subAreaPrefab;
        [SerializeField] GameObject areaHold;
        [SerializeField] GameObject CharModel;
        GameObject Character;

        [SerializeField] LayerMask mask;

        /// <summary>
        /// Holds full paths from GetObject.Get until GetFolderAreaName replaces each one in place
        /// with its folder name.
        /// </summary>
        List<string> areaList = new List<string>();
        /// <summary>
        /// OnAreaChange splits each entry on '?'. The part before is the area name and the part
        /// after is the sub-area, so "Town?Square" lists Square under Town.
        /// </summary>
        List<string> subList = new List<string>();
        /// <summary>
        /// Kept in the same order as the subAreaDropDown options, so instantiate can index this
        /// list by the dropdown value.
        /// </summary>
        List<string> subAreaList = new List<string>();

        /// <summary>
        /// This is a separate reference from areaDropDown. Start only calls Select on it to give it
        /// UI focus.
        /// </summary>
        [SerializeField] Dropdown areaDropdown;


        private void Start()
        {
            GetObject.Get("Assets/Game/Prefabs/Worlds/Area", areaList, false, GetObject.GetStatus.AREADIR);
            GetObject.Get("Assets/Game/Prefabs/Worlds/Area", subList, false, GetObject.GetStatus.SUBAREA);

            // This must run before AddOptions so the dropdown shows folder names, which
            // OnAreaChange then compares against.
            GetFolderAreaName();

            areaDropDown.AddOptions(areaList);
            // Fills the sub-area dropdown for the initially selected area before the user changes
            // anything.
            OnAreaChange();

            Character = new GameObject();
            // Update moves and rotates the instance spawned here.
            Character = Instantiate(CharModel);
            areaDropdown.Select();
        }

        void GetFolderAreaName()
        {
            for (int i = 0; i < areaList.Count; i++)
            {
                areaList[i] = new DirectoryInfo(areaList[i]).Name;
            }
        }

        /// <summary>
        /// Both lists are cleared first, so switching areas replaces the options instead of
        /// appending to them. areaDropDown.value indexes areaList directly, which relies on the
        /// options having been added from that list in the same order. A matching entry with no '?'
        /// throws IndexOutOfRangeException at the second Split.
        /// </summary>
        public void OnAreaChange()
        {
            subAreaList.Clear();
            subAreaDropDown.options.Clear();
            string selectedAreaName = areaList[areaDropDown.value];
            foreach (string namesSubArea in subList)
            {

                if (namesSubArea.Split(new char[] { '?' })[0].Equals(selectedAreaName))
                {
                    subAreaList.Add(namesSubArea.Split(new char[] { '?' })[1]);
                }
            }
            subAreaDropDown.AddOptions(subAreaList);
        }

        private GameObject GetGameObjectFromFullPath(string Path)
        {
            GameObject Go = null;
            Path = Path.Replace("\\", "/");
            Path.Replace(Directory.GetCurrentDirectory() + "/", string.Empty);

            return Go;
        }

        /// <summary>
        /// Searches the subdirectories of path, depth first, for a .prefab whose name before its
        /// first dot equals objectName; "Hill.v2.prefab" counts as "Hill". Files lying directly in
        /// path are not checked. Once hasil becomes true it stays true, so later sibling
        /// directories are scanned only at their top level, and a later match there overwrites Go.
        /// </summary>
        private void GetGameObjectInSubDir(string objectName, string path, ref UnityEngine.Object Go)
        {
            bool hasil = false;
            string[] directoryList = Directory.GetDirectories(path);
            foreach (string arg in directoryList)
            {

                DirectoryInfo dirInfo = new DirectoryInfo(arg);
                FileInfo[] fil = dirInfo.GetFiles("*.prefab");
                foreach (FileInfo file in fil)
                {
                    string nameFile = file.Name.Split(new char[] { '.' })[0];
                    if (nameFile.Equals(objectName))
                    {
                        Go = GetGameObjectFromFullPath(file.FullName);
                        hasil = true;
                        break;
                    }
                }
                
                if (!hasil)
                {
                    GetGameObjectInSubDir(objectName, arg,ref Go);
                }
            }


        }

        public void instantiate()
        {
            // Removes the previous preview. Destroy takes effect at the end of the frame, so the
            // old clone still exists until then.
            GameObject hasilClone = GameObject.Find("hasilClone");
            Destroy(hasilClone);

            string path = "Assets/Game/Prefabs/Worlds/Area";
            // The search starts at the same folder root that Start reads areas from.
            GetGameObjectInSubDir(subAreaList[subAreaDropDown.value],path,ref subAreaPrefab);


            GameObject hasil = Instantiate((GameObject)subAreaPrefab);
            // Named so the next call can find it and destroy it.
            hasil.name = "hasilClone";
            hasil.transform.SetParent(areaHold.transform);
        }

        private void rotateCharacter()
        {
            if (Input.GetKey(KeyCode.A))
            {
                // Scaled by deltaTime to turn at 90 degrees per second whatever the frame rate.
                Character.transform.Rotate(0, -90*Time.deltaTime, 0);
            }

            if (Input.GetKey(KeyCode.D))
            {
                Character.transform.Rotate(0, 90*Time.deltaTime, 0);
            }
        }

        private void Update()
        {
            if (Input.GetMouseButtonDown(0))
            {
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition); ;
                RaycastHit hit;
                // Hits count only within 1000 units and on layers in mask. A miss leaves the
                // character where it is.
                if (Physics.Raycast(ray, out hit, 1000, mask))
                {
                    Vector3 targetPoint = hit.point;
                    Character.transform.position = targetPoint;

                }
            }
            rotateCharacter();
        }

    }
}
