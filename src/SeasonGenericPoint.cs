/*
 * Spawns petals in spring and autumn (Season.season 0 or 2): every interval seconds one petal
 * prefab is instantiated under the parent room, named by its index in petals, until petalCount
 * exist. Each frame, the petals whose indices sit in the static flowerlistCount are moved back to
 * this point. Other seasons clear both lists. Awake exposes this object, its shadow point and the
 * room as statics.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 花瓣生成点：春秋两季不断生成花瓣（以序号命名），并把进入回收区的花瓣放回生成点
/// </summary>
public class SeasonGenericPoint : MonoBehaviour
{
    public static GameObject seasonGenericPoint;
    public static GameObject ShadowPoint;
    public static Transform Room;
    /// <summary>
    /// 回收区：Petal 加入的花瓣序号
    /// </summary>
    public static List<int> flowerlistCount = new List<int>();

    public GameObject petal;
    public GameObject shadowPoint;
    public int petalCount = 20;
    public float interval = 1f;

    private List<GameObject> petals = new List<GameObject>();
    private float time;

    void Awake()
    {
        seasonGenericPoint = gameObject;
        ShadowPoint = shadowPoint;
        Room = transform.parent;
    }

    void Update()
    {
        // 夏冬两季花瓣自行销毁
        if (Season.season != 0 && Season.season != 2)
        {
            petals.Clear();
            flowerlistCount.Clear();
            return;
        }
        foreach (int number in flowerlistCount)
        {
            petals[number].transform.localPosition = transform.localPosition;
        }
        flowerlistCount.Clear();

        time += Time.deltaTime;
        if (time > interval && petals.Count < petalCount)
        {
            // Resetting to zero drops the overshoot: with interval 1 and 0.3 s frames, petals come
            // at 1.2 s, 2.4 s and so on.
            time = 0;
            GameObject obj = Instantiate(petal, transform.parent);
            obj.name = petals.Count.ToString();
            obj.transform.localPosition = transform.localPosition;
            petals.Add(obj);
        }
    }
}
