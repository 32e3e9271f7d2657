/*
 * Shows a two-digit month on a calendar with one digit sprite per place, and opens the news panel
 * on tap.
 */
using RoomUnit;
using UnityEngine;

namespace RoomUnit
{
    /// <summary>
    /// 日历单位
    /// </summary>
    public sealed class CalendaryUnit : UnitComponent
    {
        public SpriteRenderer firstNumber;//十位
        public SpriteRenderer secondNumber;//个位
        public Sprite[] numbers;

        char lastFirstNumber;
        char lastSecondNumber;

        string currentMonth;

        public override void Init(UnitManager manager)
        {
            base.Init(manager);
        }

        public void AlterMonth(string month)
        {
            // Only the first two characters are used. Each must be a digit, because it indexes
            // numbers, which needs ten sprites for 0 to 9.
            if (month.Length < 2)
                return;
            if (currentMonth == month)
                return;
            currentMonth = month;
            char[] ms = month.ToCharArray();
            // Example: going from "06" to "07" swaps only the ones sprite, to numbers[7].
            if (lastFirstNumber != ms[0])
            {
                firstNumber.sprite = numbers[int.Parse(ms[0].ToString())];
            }
            if (lastSecondNumber != ms[1])
            {
                secondNumber.sprite = numbers[int.Parse(ms[1].ToString())];
            }
            lastFirstNumber = ms[0];
            lastSecondNumber = ms[1];
        }

        public override void MouseUp()
        {
            base.MouseUp();
            Singleton<UnitUIManager>.Instance.ShowUIForms("BreakingNews");
        }
    }
}
