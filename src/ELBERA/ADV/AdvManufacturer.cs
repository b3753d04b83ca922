/*
 * Ad networks that an AdvItem can name within an AdvRate.
 */
namespace ELBERA.ADV
{
public enum AdvManufacturer
{
    ChangShangJia,
    YouLiangHui,
    Sigmob,
    BaiDu,
    KuaiShou
}
}
