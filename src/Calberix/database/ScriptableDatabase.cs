/*
 * Generic Unity asset that stores a serialized list of T and exposes it by index. It offers typed
 * and untyped reads, reflection-based field reads, replacement, append, insert, remove, clearing,
 * and sorting by a named field. Unity serializes the list and the database id but not the edited
 * flag. Modify and Sort call refresh after changing the list, while RemoveAt, AddValue, SetItem
 * and Clear change it without that call.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

namespace Calberix.database{
    
    [System.Serializable]
    public class ScriptableDatabase<T> : ScriptableObject, IGetAndAddDatabase<T>, IComponentDatabase
    {
        [SerializeField]
        private List<T> database = new List<T>();

        /// <summary>
        /// Not marked for serialization, so the flag lives only in memory; within this class it is
        /// read and written only through isEdited.
        /// </summary>
        private bool _IsEdited = false;
        [SerializeField]
        private string _DatabaseID = string.Empty;


        public ScriptableDatabase()
        {}


        public string DatabaseID
        {
            get
            {
                return this._DatabaseID;
            }
            set
            {
                this._DatabaseID = value;
            }
        }

        /// <summary>
        /// Finds the named instance field, public or non-public, on the runtime type of the element
        /// at index, and returns its value as text via ToString. An empty name returns an empty
        /// string before any lookup. Properties are not found, and a name with no matching field
        /// leaves fieldInfo null, so the next line throws.
        /// </summary>
        public string GetFieldValue(int index, string fieldName)
        {
            if(fieldName.Equals(string.Empty))
                return string.Empty;

            System.Reflection.BindingFlags bindingFlags = System.Reflection.BindingFlags.Instance | 
                System.Reflection.BindingFlags.NonPublic | 
                System.Reflection.BindingFlags.Public;
            System.Reflection.FieldInfo fieldInfo = this.database[index].GetType().GetField(fieldName, bindingFlags);
            return fieldInfo.GetValue(this.database[index]).ToString();
        }

        /// <summary>
        /// Uses the same lookup but unboxes the value to int, so the field must be an int or an
        /// enum whose underlying type is int; any other type throws InvalidCastException.
        /// </summary>
        public int GetEnumFieldValue(int index, string fieldName)
        {
            System.Reflection.BindingFlags bindingFlags = System.Reflection.BindingFlags.Instance | 
                System.Reflection.BindingFlags.NonPublic | 
                System.Reflection.BindingFlags.Public;
            System.Reflection.FieldInfo fieldInfo = this.database[index].GetType().GetField(fieldName, bindingFlags);
            return (int) fieldInfo.GetValue(this.database[index]);
        }

        /// <summary>
        /// Uses the same lookup and returns the raw value, boxed for value types, with no
        /// empty-name check.
        /// </summary>
        public object GetObjectFieldValue(int index, string fieldName)
        {
            System.Reflection.BindingFlags bindingFlags = System.Reflection.BindingFlags.Instance | 
                System.Reflection.BindingFlags.NonPublic | 
                System.Reflection.BindingFlags.Public;
            System.Reflection.FieldInfo fieldInfo = this.database[index].GetType().GetField(fieldName, bindingFlags);
            return fieldInfo.GetValue(this.database[index]);
        }

        /// <summary>
        /// Returns the element as object; unlike Get, it does not check the index.
        /// </summary>
        public object GetItem(int index)
        {
            return this.database[index];
        }

        public void SetItem(int index, T data)
        {
            // Replaces in place without calling refresh; the index must already exist.
            this.database[index] = data;
        }

        /// <summary>
        /// ADD appends and ignores index. INSERT puts the new entry after index, so index -1
        /// inserts at the front and Count-1 appends. REMOVE deletes at index. New entries are
        /// default(T), which is null for a reference T, so reflection reads on such a slot throw
        /// until SetItem fills it. Any other DataAction value passes through the switch with no
        /// change.
        /// </summary>
        public void Modify(int index, DataAction act)
        {
            switch(act)
            {
                case DataAction.ADD:
                    this.database.Add(default(T));
                    this.refresh();
                    break;

                case DataAction.INSERT:
                    this.database.Insert(index+1, default(T));
                    this.refresh();
                    break;

                case DataAction.REMOVE:
                    this.database.RemoveAt(index);
                    this.refresh();
                    break;
            }
        }

        public void RemoveAt(int index)
        {
            // Removes without calling refresh, unlike Modify with REMOVE.
            this.database.RemoveAt(index);
        }

        public void AddValue(T obj)
        {
            this.database.Add(obj);
        }

        public void refreshElement(bool edited = true)
        {}

        /// <summary>
        /// Parameter order differs: Sort takes the field then the mode, while Sort_List takes the
        /// direction then the field.
        /// </summary>
        public void Sort(string field, string mode)
        {
            this.Sort_List(mode, field, this.database);
            this.refresh();
        }

        /// <summary>
        /// Unlike the Get*FieldValue methods, this uses GetField's default binding, which finds
        /// only public fields; any other name returns null and the GetValue call throws.
        /// </summary>
        object GetDynamicSortProperty(object item, string propName)
        {
            return item.GetType().GetField(propName).GetValue(item);
        }

        /// <summary>
        /// Any direction other than the two exact strings leaves the list in its order.
        /// </summary>
        private void Sort_List(string sortDirection, string sortExpression, List<T> data)
        {
            List<T> SortedList = data;
            if (sortDirection == "Ascending"){
                // OrderBy compares the boxed field values with the default comparer, so the field
                // type must implement IComparable. The sort is stable, so elements with equal keys
                // keep their relative order.
                SortedList = data.OrderBy(n => this.GetDynamicSortProperty(n, sortExpression)).ToList();
            }else if (sortDirection == "Descending") {
                SortedList = data.OrderByDescending(n => this.GetDynamicSortProperty(n, sortExpression)).ToList();
            }
            // The sorted copy replaces the stored list rather than reordering the old one in
            // place.
            this.database = SortedList;
        }

        public void refresh(bool edited = true)
        {
        }

        public void Clear()
        {
            this.database.Clear();
        }

        public int Count
        {
            get
            {
                return this.database.Count;
            }
        }

        public bool isEdited
        {
            get
            {
                return this._IsEdited;
            }
            set
            {
                this._IsEdited = value;
            }
        }

        /// <summary>
        /// Returns default(T) when index is at or past Count; for example, Count 3 and index 3
        /// gives null for a reference T. A negative index still throws.
        /// </summary>
        public T Get(int index)
        {
            if(this.database.Count > index)
                return this.database[index];
            return default(T);
        }

        public static U GetDatabase<U>(string dbPath, string dbName) where U: ScriptableObject
        {
            return (U)null;
        }
    }
}
