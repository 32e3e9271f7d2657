using UnityEngine;

namespace BRARILIO
{
    /// <summary>
    /// 回溯
    /// </summary>
    public class Backtrack : MonoBehaviour
    {
        // Start is called before the first frame update
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }
        public void Regression() 
        {
        }
    }
}
