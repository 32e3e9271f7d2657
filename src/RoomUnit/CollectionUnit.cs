/*
 * Shows collected decorations in eight display slots and saves which sprite sits in each one. Init
 * replays the saved prop names through ShowProp. ShowProp places, replaces or clears a slot's
 * sprite, updates the occupancy array and saves the collection data. Clicking the unit plays a
 * cabinet sound and opens the showcase panel.
 */
using UnityEngine;

namespace RoomUnit
{
    public class CollectionUnit : UnitComponent
    {
        [Header("配置装饰节点渲染")]
        public SpriteRenderer[] nodes;
        [Header("配置装饰渲染图")]
        public Sprite[] propSprites;
        /// <summary>
        /// Marks occupancy per slot as eight rows of one column; a nodeIndex above 8 indexes past
        /// it and throws.
        /// </summary>
        private bool[,] rows;
        private CollectionData collectionData;
        public override void Init(UnitManager manager)
        {
            base.Init(manager);
            rows = new bool[8, 1];
            collectionData = GameData.CollectionData;
            int length = collectionData.collectionPropName.Length;
            // Saved slot i becomes nodeIndex i + 1, which ShowProp turns back into index i; each
            // restored prop is saved again.
            for (int i = 0; i < length; i++)
            {
                if (!string.IsNullOrEmpty(collectionData.collectionPropName[i]))
                {
                    for (int j = 0; j < propSprites.Length; j++)
                    {
                        if(collectionData.collectionPropName[i] == propSprites[j].name)
                        {
                            CollectionProp collectionProp = new CollectionProp()
                            {
                                spriteName = propSprites[j].name,
                                nodeIndex = i + 1
                            };

                            ShowProp(collectionProp);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// nodeIndex is 1-based, so 3 fills nodes[2]. An empty slot accepts only a name found in
        /// propSprites. An occupied slot is cleared by a null name or replaced by a known name, and
        /// an unknown name leaves either kind of slot unchanged.
        /// </summary>
        public void ShowProp(CollectionProp prop)
        {
            int index = prop.nodeIndex - 1;

            if (!rows[index, 0])
            {
                for (int i = 0; i < propSprites.Length; i++)
                {
                    if (prop.spriteName == propSprites[i].name)
                    {
                        nodes[index].sprite = propSprites[i];
                        rows[index, 0] = true;
                        collectionData.collectionPropName[index] = prop.spriteName;
                        GameData.OnSavaCollectionData();
                        break;
                    }
                }
            }
            else
            {
                if(prop.spriteName == null)
                {
                    nodes[index].sprite = null;
                    rows[index, 0] = false;
                    collectionData.collectionPropName[index] = null;
                    GameData.OnSavaCollectionData();
                    return;
                }

                for (int i = 0; i < propSprites.Length; i++)
                {
                    if (prop.spriteName == propSprites[i].name)
                    {
                        nodes[index].sprite = propSprites[i];
                        rows[index, 0] = true;
                        collectionData.collectionPropName[index] = prop.spriteName;
                        GameData.OnSavaCollectionData();
                        break;
                    }
                }
            }
        }

        public override void MouseUp()
        {
            base.MouseUp();
            //播放柜子声音
            UnitySingleton<AudioManager>.Instance.PlayEffectAudio("柜子桌子点击声");
            Singleton<UnitUIManager>.Instance.ShowUIForms("OtherShowcasePanel");
        }
    }
}
