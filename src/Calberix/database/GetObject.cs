/*
 * Walks a directory tree on disk and gathers names into a list the caller supplies, starting from
 * Get. For AREADIR the list receives the path of every leaf folder, meaning one with no
 * subfolders. For other statuses the walk goes down through subfolders via GetPrefabName and back
 * into Get. GetChilds walks a GameObject hierarchy depth-first and uses the GetStatus value to
 * choose which names to add.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.UI;
using UnityEngine;

namespace Calberix.database
{
	public class GetObject {
		
		public enum GetStatus
		{
			BUTTONONLY,
			PORTAL,
			AREADIR,
			SUBAREA,
			ChildOf
		};
		
		public GetObject () {
		}
		
		/// <summary>
		/// Lists only the .prefab files directly inside dirName, not in subfolders, and keeps the
		/// text before the first dot, so "Gate.Old.prefab" yields "Gate".
		/// </summary>
		static string[] PrefabName (string dirName)
		{
			List<string> prefabs = new List<string>();
			DirectoryInfo dir = new DirectoryInfo(dirName);
			FileInfo[] info = dir.GetFiles("*.prefab");
			foreach(FileInfo f in info) {
				prefabs.Add(f.Name.Split('.')[0]);
			}
			return prefabs.ToArray();
		}
		
		static void GetChildOfGameObject(string dirName, string name, List<string> option) {
			GetChildName(dirName, name, option);
		}
		
		static void GetChildName (string dirName, string Name, List<string> option)
		{
			var prefabs = PrefabName(dirName);
			
			var dirs = Directory.GetDirectories(dirName);
			if(dirs.Length > 0) {
				foreach(var item in dirs) {
					GetChildOfGameObject(item, Name, option);
				}
			}
		}
		
		public static void Get (string dirName, List<string> GameObjectName, bool GetChild, GetStatus status)
		{
			if(status != GetStatus.AREADIR) {
				GetPrefabName(dirName, GameObjectName, GetChild, status);
			}
			else {
				GetFolderName(dirName, GameObjectName);
			}
		}
		
		static bool isHasSubFolder(string path) {
			var dirs = Directory.GetDirectories(path);
			if(dirs.Length > 0) {
				return true; //มีโฟเดอร์ย่อยอยู่ข้างใน
			}
			return false; //ไม่มีโฟเดอร์ข้างใน
		}
		
		/// <summary>
		/// Adds dirName only when it has no subfolders, then recurses into each child. For A with
		/// children B and C, where only C has a child D, the list gets A/B and A/C/D.
		/// </summary>
		static void GetFolderName (string dirName, List<string> GameObjectName)
		{
			var dirs = Directory.GetDirectories(dirName);
			if(!isHasSubFolder(dirName)) {
				GameObjectName.Add(dirName);
			}
			foreach(var item in dirs) {
				GetFolderName(item, GameObjectName);
			}
		}
		
		static void GetChilds(GameObject Go, List<string> GameObjectList, string dirName, GetStatus status) {
			
			if(status == GetStatus.BUTTONONLY) {
				Button button = Go.GetComponent<Button>();
				if(button != null) {
					GameObjectList.Add(Go.name);
				}
			}
			else if(status == GetStatus.PORTAL) {
				var p = Go.GetComponent<MapPointSelection>();
				var portal = Go.GetComponent<PortalTrigger>();
				if(p != null || portal != null) {
					
					// Goes two parents up to build "grandparent+name", so the object needs at
					// least two ancestors; otherwise the parent is null and the access throws.
					GameObjectList.Add(Go.transform.parent.transform.parent.name+"+"+Go.name);
				}
			}
			else if(status == GetStatus.ChildOf) {
				GameObjectList.Add(Go.name);
			}
			
			for(int i = 0; i < Go.transform.childCount; i++) {
				GetChilds(Go.transform.GetChild(i).gameObject, GameObjectList, dirName, status);
			}
		}
		
		static void GetPrefabName (string dirName, List<string> GameObjectList, bool GetChild, GetStatus status)
		{
			string[] prefabs = PrefabName(dirName);
			
			string[] dirs = Directory.GetDirectories(dirName);
			if(dirs.Length > 0) {
				foreach(string item in dirs) {
					Get(item, GameObjectList, GetChild, status);
				}
			}
		}
		
	}
}
