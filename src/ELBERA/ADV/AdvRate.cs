using System;

namespace ELBERA.ADV
{
/// <summary>
/// The networks that serve one type of ad; only those with a playCount above 0 are loaded.
/// </summary>
[Serializable]
public class AdvRate
{
    public AdvType advType;
    public AdvItem[] advItems;
}

[Serializable]
public class AdvItem
{
    public AdvManufacturer advManufacturer;
    public int playCount;
}
}
