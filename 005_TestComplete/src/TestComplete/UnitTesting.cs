/*
 * Buffers types in a shared static list: AddClasses appends them in order, and
 * ReadClsToUnitTesting copies all of them to the caller's list and then empties the buffer.
 */
using System.Collections;
using System;

namespace TestComplete
{
    public class UnitTesting
    {
        private static ArrayList UnitTestTypes = new ArrayList();
        
        public static void AddClasses(Type[] TypesArr)
        {
            for (int i = 0; i < TypesArr.Length; i++)
            {
                UnitTestTypes.Add(TypesArr[i]);
            }
        }

        public static void ReadClsToUnitTesting(ArrayList TypesArrList)
        {
            for (int i = 0; i < UnitTestTypes.Count; i++)
            {
                TypesArrList.Add(UnitTestTypes[i]);
            }
            // After clearing, a second read with no new additions appends nothing; a type added
            // twice is handed over twice.
            UnitTestTypes.Clear();
        }
    }
}
