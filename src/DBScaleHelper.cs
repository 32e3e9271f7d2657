/*
 * On Start, multiplies this object's scale by GameAdaptive's stored screen factors.
 */
using UnityEngine;

public class DBScaleHelper : MonoBehaviour
{

    private void Start()
    {
        GameAdaptive.ToDBUILocal(transform, transform.localScale);
    }
}
