/*
 * Ad formats for which an AdvRate lists its networks.
 */
namespace ELBERA.ADV
{
public enum AdvType
{
    RewardVideo,
    Intersititial,
    Banner
}
}
