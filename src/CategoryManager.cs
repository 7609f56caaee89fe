/*
 * Packs a CSV type into an id as type × 100000 + id. For example, type 3 with id 42 gives 300042,
 * and dividing back gives 3.
 */
using UnityEngine;
using System;

public class CategoryManager
{
    static int ID_OFFSET = 100000;

    public static CSVType GetCSVType(int id)
    {
        return (CSVType)(id / ID_OFFSET);
    }

    public static int AddCSVType(int id, CSVType type)
    {
        if (id >= ID_OFFSET)
        {
            throw new ArgumentOutOfRangeException("invalid id to add CSVType value : " + id);
        }

        return ((int)type * ID_OFFSET + id);
    }
}
