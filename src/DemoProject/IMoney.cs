/*
 * Declares a balance with an affordability check, payments and earnings; Earning's flag defaults
 * to true.
 */
namespace DemoProject
{
    /// <summary>
    /// 金币接口
    /// </summary>
    public interface IMoney
    {
        void InitializeMoney();

        bool CanAfford(float value);

        void PayIn(float value);

        void Earning(float value, bool isPlay = true);

        float Balance { get; }
    }
}
