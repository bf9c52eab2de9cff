/*
 * On Awake, registers the assigned database assets under their DatabaseID and then answers
 * reflection-based queries over them. Query takes a database ID, an optional field path and a
 * condition. With no path it returns every item. Otherwise it reads the first path field of each
 * item; when that value is a list, it walks deeper levels with the private overload and tests the
 * condition at the last field. CheckCondition and the two Compare overloads decide matches for
 * int, float, string and bool values. Query only finds databases after Awake has filled the
 * dictionary.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Calberix.database
{
    public class DatabaseQuery : MonoBehaviour
    {
        public static DatabaseQuery Instance;
        /// <summary>
        /// Every entry must implement IComponentDatabase, because Awake casts each one and a
        /// non-matching asset throws InvalidCastException.
        /// </summary>
        [SerializeField] private UnityEngine.Object[] databaseFile;
        private Dictionary<string, IComponentDatabase> DatabaseDictionary = new Dictionary<string, IComponentDatabase>();
        private BindingFlags bindFlags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
        private void Awake()
        {
            Instance = this;
            DatabaseDictionary.Clear();
            foreach (var database in databaseFile)
            {
                IComponentDatabase databaseValue = (IComponentDatabase)database;
                // When two databases share an ID, the first one registered is kept and the later
                // ones are only logged, so Add never throws on a duplicate.
                if (!DatabaseDictionary.ContainsKey(databaseValue.DatabaseID))
                {
                    DatabaseDictionary.Add(databaseValue.DatabaseID, databaseValue);
                }
                else
                {
                    Logger.Log("ID database : " + databaseValue.DatabaseID + ", sudah ada yg punya");
                }
            }
        }
        /// <summary>
        /// ANY always matches. EQUAL is not handled here and returns false, because CheckCondition
        /// tests equality before calling this. Example: LESSANDSAME with 3 and 3 returns true, and
        /// LESS with 3 and 3 returns false.
        /// </summary>
        private bool Compare(Condition condition, int valueA, int valueB)
        {
            if (condition == Condition.ANY) return true;
            if (condition == Condition.LESS && valueA < valueB) return true;
            if (condition == Condition.GREATER && valueA > valueB) return true;
            if (condition == Condition.LESSANDSAME && valueA <= valueB) return true;
            if (condition == Condition.GREATERANDSAME && valueA >= valueB) return true;
            return false;
        }
        /// <summary>
        /// Applies the same condition rules as the int overload to float values.
        /// </summary>
        private bool Compare(Condition condition, float valueA, float valueB)
        {
            if (condition == Condition.ANY) return true;
            if (condition == Condition.LESS && valueA < valueB) return true;
            if (condition == Condition.GREATER && valueA > valueB) return true;
            if (condition == Condition.LESSANDSAME && valueA <= valueB) return true;
            if (condition == Condition.GREATERANDSAME && valueA >= valueB) return true;
            return false;
        }
        /// <summary>
        /// A null where or an ANY condition matches anything. EQUAL is decided by Equals. Other
        /// conditions unbox objectB to the same type as objectA, so where must be boxed as exactly
        /// int or float to match an int or float field. Types other than int and float return false
        /// unless Equals matched.
        /// </summary>
        private bool CheckCondition(Condition condition, object objectA, object objectB)
        {
            if (objectB == null || condition == Condition.ANY) return true;
            if (condition == Condition.EQUAL && objectA.Equals(objectB)) return true;
            if (objectA.GetType() == typeof(string) || objectA.GetType() == typeof(bool))
            {
                // This is reached only when EQUAL did not already match, so strings and bools
                // return false here.
                if (condition != Condition.ANY || condition != Condition.EQUAL)//sudah pasti false,tinggal tunggu null checknya
                {
                    return false;
                }
            }


            if (objectA.GetType() == typeof(int))
            {
                return Compare(condition, (int)objectA, (int)objectB);
            }
            if (objectA.GetType() == typeof(float))
            {
                return Compare(condition, (float)objectA, (float)objectB);
            }
            return false;
        }

        /// <summary>
        /// The from ID must be registered, or the dictionary indexer throws KeyNotFoundException.
        /// Example: against an area database with the path {"subArea", "isFastTravelDestination"},
        /// condition EQUAL and where true, each AreaTest's subArea list is walked and the
        /// SubAreaTest elements whose flag is true are returned.
        /// </summary>
        public T[] Query<T>(string from, string[] fieldName = null, Condition condition = Condition.ANY, object where = null)
        {
            // A null path becomes an empty array, so the length test below works and every item is
            // returned.
            fieldName = fieldName == null ? new string[0] : fieldName;
            List<T> hasil = new List<T>();
            for (int i = 0; i < DatabaseDictionary[from].Count; i++)
            {
                if (fieldName.Length > 0)//querying di field tertentu
                {
                    object nilai = DatabaseDictionary[from].GetObjectFieldValue(i, fieldName[0]);
                    // When the first field holds a list, the elements at the end of the path are
                    // what get added, not the top-level item, so T must be that element type.
                    if (nilai is IList)
                    {
                        IList dataList = (IList)nilai;
                        Query<T>(dataList, fieldName, 0, condition, where, ref hasil);
                    }
                    else if (CheckCondition(condition, nilai, where))
                    {
                        // For a scalar first field, the top-level item is added when the condition
                        // holds, so here T is the database's item type.
                        hasil.Add((T)DatabaseDictionary[from].GetItem(i));
                    }
                }
                else
                {
                    hasil.Add((T)DatabaseDictionary[from].GetItem(i));
                }
            }

            return hasil.ToArray();
        }


        /// <summary>
        /// index is incremented on entry, so each call matches fieldName[index + 1] against its
        /// elements' fields. A path that ends on a list field therefore adds nothing. Results are
        /// appended into the caller's list.
        /// </summary>
        private void Query<T>(IList Data, string[] fieldName, int index, Condition condition, object where, ref List<T> result)
        {
            index++;
            if (index >= fieldName.Length) return;
            foreach (var item in Data)
            {
                // With bindFlags, GetFields also returns private and static fields, so those names
                // can appear in a path.
                FieldInfo[] fieldsInfo = item.GetType().GetFields(bindFlags);
                foreach (var field in fieldsInfo)
                {
                    object val = field.GetValue(item);
                    if (field.Name.Equals(fieldName[index]))
                    {
                        if (val is IList)
                        {
                            IList dataSubList = (IList)val;
                            // Recurses with the current index, which the callee then advances to
                            // the next path segment.
                            Query<T>(dataSubList, fieldName, index, condition, where, ref result);
                        }
                        else
                        {
                            if (fieldName.Length > index && field.Name.Equals(fieldName[index]))
                            {
                                if (CheckCondition(condition, val, where))
                                {
                                    // The element that holds the matching field is added, not the
                                    // top-level database item.
                                    result.Add((T)item);
                                }
                            }
                        }
                        // Stops scanning this element's fields once the named field has been
                        // handled.
                        break;
                    }
                }
            }
        }



    }
}
