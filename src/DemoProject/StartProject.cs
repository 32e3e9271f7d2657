/*
 * At start, logs the call, shows LoadInterface through UIManager and sets the static iPhoneX flag.
 */
using BRARILIO;
using UnityEngine;


namespace DemoProject
{
    public class StartProject : MonoBehaviour
    {

        public static bool iPhoneX = false;

        void Start()
        {
            Log.Write(GetType() + "/Start()/");

            UIManager.GetInstance().ShowUIForms("LoadInterface");
            // Only an exact 1125 by 2436 screen sets the flag. The same size turned sideways gives
            // false.
            if (Screen.width == 1125 && Screen.height == 2436) { iPhoneX = true; }
            else { iPhoneX = false; }
        }
    }
}
