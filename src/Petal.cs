/*
 * Moves one falling sprite and a shadow copy of it. The petal drifts down at a fall speed and wind
 * that are picked again at random intervals and scaled to the screen height, while its shadow,
 * parented under the room, rises in step. Trigger contacts can tint the petal, change its wind, or
 * start a short countdown after which it stops. A stopped petal gets a random life, then fades and
 * returns to the spawn point with a new sprite. delayToStay and lifeTime act as its state: it
 * falls while delayToStay is positive, then counts down its life, then fades. Seasons 1 and 3
 * destroy it.
 */
using UnityEngine;

public class Petal : MonoBehaviour
{
    //动态飘动速度
    private float dynamicSpeed = 0.5f;
    //风的速度
    private float windSpeed = 1.0f;
    //初始飘动速度
    private float initialVelocity;
    //花瓣改变下落速度的间隔
    private float speedChangesTime = 0.5f;
    //花瓣改变风向的间隔
    private float windChangesTime = 0.5f;
    //到达指定位置花瓣停止下坠
    private bool delayTriggerBool = false;
    //停止时间倒计时
    private float delayToStay = 0.1f;
    //生命值倒计时
    private float lifeTime = -20f;
    /// <summary>
    /// Needs at least 20 entries: season 0 picks indices 0–11 and season 2 picks 12–19.
    /// </summary>
    public Sprite[] petalsAtlas;
    /// <summary>
    /// Stays 0 in seasons 1 and 3, where no index is picked.
    /// </summary>
    int spriteValue;
    SpriteRenderer sprite;

    SpriteRenderer shadowSprite;
    public GameObject petalShadow;
    /// <summary>
    /// The shadow copy made by OnInstance; it is moved and faded with the petal and destroyed with
    /// it.
    /// </summary>
    GameObject instance;
    //各分辨率适配值
    float screenLocal;

    //花瓣是否进入回收区
    public bool RecycleBinBool = false;

    //花瓣颜色流逝速度
    float sprite_Color_A= 0.83f;
    /// <summary>
    /// Starting alpha of the shadow, the same value the reset colour restores.
    /// </summary>
    float shadowSprite_Color_A = 0.29f;
    void Start()
    {
        // Scale relative to a 1920-pixel-high screen: 1920 / 100 / 19.2 = 1.0, while 1080 gives
        // 0.5625; every speed and timer is multiplied by it.
        screenLocal = Screen.height / 100f / 19.2f;
        dynamicSpeed = dynamicSpeed * screenLocal;
        speedChangesTime = speedChangesTime * screenLocal;
        windChangesTime = windChangesTime * screenLocal;
        windSpeed = windSpeed * screenLocal;
        // Each axis is drawn separately from 0.5 to 1.1, so petals differ in size and proportion.
        transform.localScale = new Vector3(Random.Range(0.5f, 1.1f), Random.Range(0.5f, 1.1f), Random.Range(0.5f, 1.1f));
        sprite = gameObject.GetComponent<SpriteRenderer>();
        // The int Random.Range excludes its upper bound, so 0–12 yields 0 to 11.
        switch (Season.season)
        {
            case 0:
                spriteValue = Random.Range(0, 12);
                break;
            case 1:
                break;
            case 2:
                spriteValue = Random.Range(12, 20);
                break;
            case 3:
                break;
        }
        sprite.sprite = petalsAtlas[spriteValue];
        // Must be set before OnPetal, which draws the fall speed around it; OnInstance comes last
        // because it copies the chosen sprite.
        initialVelocity = Random.Range(0.7f, 1.2f);
        OnPetal();
        OnInstance();
    }


    void Update()
    {
        //设置屏幕上方界限，尽量控制花瓣进入屋内
        if (transform.localPosition.y > 5.5f)
        {
            // Above y 5.5 any pending stop is cancelled, so the petal keeps falling instead of
            // halting there.
            delayToStay = .1f;
        }
        //生命值控制花瓣消失位置
        if (delayToStay > 0)
        {
            // While falling, any life countdown goes back to the -20 sentinel; OnTriggerStay2D
            // assigns a new life only from that value.
            if (lifeTime != -20f)
            {
                lifeTime = -20f;
            }
            if (speedChangesTime <= 0)
            {
                // When the timer runs out, OnPetal picks a new speed and a new interval.
                OnPetal();
            }
            else
            {
                speedChangesTime -= Time.deltaTime;
            }
            if (windChangesTime <= 0)
            {
                // Wind is picked again between -0.5 and 0.6, and the next change is set 0.8–1.8
                // seconds away, both scaled by screenLocal.
                windSpeed = Random.Range(-0.5f, 0.6f) * screenLocal;
                windChangesTime = Random.Range(0.8f, 1.8f) * screenLocal;
            }
            else
            {
                windChangesTime -= Time.deltaTime;
            }
            if (delayTriggerBool)
            {
                // Only an armed trigger counts delayToStay down; once it reaches 0 or below, the
                // petal stops moving.
                delayToStay -= Time.deltaTime;
            }
            transform.Translate(new Vector3(windSpeed, -1f * dynamicSpeed, 0) * Time.deltaTime);
            // The shadow follows x with a 0.4 offset while its y rises. Dividing by 1.1 *
            // screenLocal cancels the scale already in dynamicSpeed, so 0.55 at screenLocal 0.5
            // gives 1.0 per second.
            instance.transform.localPosition = new Vector3(transform.localPosition.x + 0.4f, instance.transform.localPosition.y + 1 * dynamicSpeed * Time.deltaTime /(1.1f * screenLocal), instance.transform.localPosition.z);
        }
        if (lifeTime > 0 && delayToStay < 0)
        {
            // A stopped petal with life left counts it down; the strict < 0 means a delayToStay of
            // exactly 0 does not count.
            lifeTime -= Time.deltaTime;
        }
        else if (lifeTime > -20f && lifeTime <= 0)
        {
            if (sprite_Color_A > 0)
            {
                // Alpha drops by 0.1 per second, so 0.83 fades out in 8.3 seconds. The shadow
                // starts fading only once the petal is below 0.6, about 2.3 seconds in, and takes
                // 2.9 seconds.
                sprite_Color_A -= Time.deltaTime * .1f;
                sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, sprite_Color_A);

                if(shadowSprite_Color_A > 0 && sprite_Color_A < 0.6f)
                {
                    shadowSprite_Color_A -= Time.deltaTime * .1f;
                    shadowSprite.color = new Color(shadowSprite.color.r, shadowSprite.color.g, shadowSprite.color.b, shadowSprite_Color_A);
                }
            }
            else
            {
                // Fully faded: back to the spawn points with reset colours, a new sprite and no
                // pending stop. The falling branch then returns lifeTime to -20.
                gameObject.transform.localPosition = SeasonGenericPoint.seasonGenericPoint.transform.localPosition;
                instance.transform.localPosition = SeasonGenericPoint.ShadowPoint.transform.localPosition;
                sprite_Color_A = 0.83f;
                shadowSprite_Color_A = 0.29f;
                sprite.color = new Color(1, 1, 1, 1);
                shadowSprite.color = new Color(0.5f, 0.21f, 0.05f, 0.29f);
                switch (Season.season)
                {
                    case 0:
                        spriteValue = Random.Range(0, 12);
                        break;
                    case 1:
                        break;
                    case 2:
                        spriteValue = Random.Range(12, 20);
                        break;
                    case 3:
                        break;
                }
                sprite.sprite = petalsAtlas[spriteValue];
                shadowSprite.sprite = petalsAtlas[spriteValue];
                delayTriggerBool = false;
                delayToStay = .1f;
            }
        }
        //遇到门、窗落地感应时花瓣重置
        if (Season.colliderBool && !RecycleBinBool)
        {
            // RecycleBinBool exempts a petal held in the bin from this reset.
            delayTriggerBool = false;
            delayToStay = 0.1f;
        }

        //夏、冬季花瓣消失
        if(Season.season == 1 || Season.season == 3)
        {
            // The shadow has a different parent, so it has to be destroyed explicitly.
            Destroy(instance.gameObject);
            Destroy(gameObject);
        }
    }

    void OnPetal()
    {
        // For example, initialVelocity 1.0 at screenLocal 1 gives a fall speed between 0.5 and
        // 1.6, kept for 0.2–1 second.
        speedChangesTime = Random.Range(0.2f, 1f) * screenLocal;
        dynamicSpeed = Random.Range(initialVelocity - 0.5f, initialVelocity + 0.6f) * screenLocal;
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        // While Season.colliderBool is set, glass, obstacle and windowsill contacts are ignored;
        // the RecycleBin check below still runs.
        if (!Season.colliderBool)
        {
            if (collision.tag == "Glass" || collision.tag == "Glass_1")
            {
                sprite.color = new Color(0.71f, 0.77f, 0.81f, 0.83f);
                // Glass stops only sprites 0–6; other sprites only take the tint.
                if (collision.tag == "Glass" && spriteValue < 7)
                {
                    delayTriggerBool = true;
                    delayToStay = Random.Range(0.9f, 1.1f);
                }
                if (collision.tag == "Glass_1" && spriteValue < 7)
                {
                    delayTriggerBool = true;
                    delayToStay = Random.Range(1.1f, 3.1f);
                }
            }
            if (collision.tag == "Obstacle")
            {
                // An obstacle pushes a petal left of x -3 further left at speed 1 and any other
                // petal right at 0.5, both scaled.
                if (transform.localPosition.x < -3)
                {
                    windSpeed = -1 * screenLocal;
                }
                else
                {
                    windSpeed = 0.5f * screenLocal;
                }
            }
            if (collision.tag == "Windowsill")
            {
                delayTriggerBool = true;
                delayToStay = Random.Range(0.1f, .2f);
            }
        }

        if (collision.tag == "RecycleBin")
        {
            delayTriggerBool = false;
            // delayToStay 0 stops the falling branch at once, and RecycleBinBool keeps the
            // colliderBool reset from starting it again.
            delayToStay = 0f;
            RecycleBinBool = true;
            switch (Season.season)
            {
                case 0:
                    spriteValue = Random.Range(0, 12);
                    break;
                case 1:
                    break;
                case 2:
                    spriteValue = Random.Range(12, 20);
                    break;
                case 3:
                    break;
            }
            sprite.sprite = petalsAtlas[spriteValue];
            shadowSprite.sprite = petalsAtlas[spriteValue];
            // The object's name must be integer text, otherwise int.Parse throws FormatException.
            SeasonGenericPoint.flowerlistCount.Add(int.Parse(gameObject.name));
        }
    }

    void OnTriggerStay2D(Collider2D collision)
    {
        // A life of 5–29 whole seconds is given once per stop: only when the petal has stopped, is
        // not on the bin, and still holds the -20 sentinel.
        if (collision.tag != "RecycleBin" && delayToStay <= 0 && lifeTime == -20f)
        {
            lifeTime = Random.Range(5, 30);
        }
    }
    void OnTriggerExit2D(Collider2D collision)
    {
        if(collision.tag == "Glass" || collision.tag == "Glass_1")
        {
            // Leaving glass restores the colour and resumes falling with the trigger disarmed.
            sprite.color = new Color(1f, 1f, 1f, 1f);
            delayTriggerBool = false;
            delayToStay = 0.1f;
        }
        if(collision.tag == "RecycleBin")
        {
            // Leaving the bin sends the shadow back to its point and resumes falling.
            instance.transform.localPosition = SeasonGenericPoint.ShadowPoint.transform.localPosition;
            RecycleBinBool = false;
            delayToStay = 0.1f;
        }

    }
        

    void OnInstance()
    {
        instance = Instantiate(petalShadow, this.transform.localPosition, this.transform.rotation);
        instance.transform.localScale = this.transform.localScale;
        shadowSprite = instance.gameObject.GetComponent<SpriteRenderer>();
        shadowSprite.sprite = petalsAtlas[spriteValue];
        // With worldPositionStays false the local values stay as they are under Room, and the
        // shadow is then placed at ShadowPoint.
        instance.gameObject.transform.SetParent(SeasonGenericPoint.Room.gameObject.transform, false);
        instance.transform.localPosition = SeasonGenericPoint.ShadowPoint.transform.localPosition;
    }
}
