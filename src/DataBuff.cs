/*
 * Builds a buff definition from one table row. The description template is filled with the three
 * integer parameters, and the same parameters plus two strings go into a BuffManager.Buff whose
 * type is the row's integer code.
 */
using UnityEngine;

public class DataBuff {
	public readonly int id;
    public readonly BuffManager.Buff buffInstance;
    public readonly string description;

    public DataBuff(
        int id,
        int type,
        string description,
        int paramA,
        int paramB,
        int paramC,
        string str1,
        string str2)
    {
        this.id = id;
        this.description = CsvDataManager.CsvUtil.ParseDescription(description,
                paramA, 
                paramB, 
                paramC
                );
        this.buffInstance = new BuffManager.Buff(ConvertBuffType(type), 
                paramA, 
                paramB, 
                paramC,
                str1,
                str2
                );
	}

    private BuffManager.BuffType ConvertBuffType(int type) {
        // This is a plain cast, so an integer with no matching BuffType member still converts
        // without error.
        return (BuffManager.BuffType) type;
    }
}
