/*
 * Drives one ball's visuals. The root transform carries position and the uniform scale exposed as
 * size. A child object carries the sprite, the material colour and shader, and the in-flight
 * offset of every move animation. Growing, adding, item shoot, item appear and smoke run as
 * coroutines, swap and burst run on iTween, and removal is stepped by whoever calls
 * UpdateRemovingAnimation, with Update also stepping it while appearing. Flags such as removing,
 * adding, swapping, appearing and growing are set while an animation runs and cleared when it
 * finishes, so other code can poll them. The Init overloads use the components that Awake caches,
 * so Awake must run first.
 */
using Telsatix;
using System;
using System.Collections;
using UnityEngine;

public class Ball : MonoBehaviour
{
    [SerializeField] private GameObject child;
    [SerializeField] private GameObject smoke;
    [SerializeField] private ParticleSystem appearParticlePrefab;
    [SerializeField] private Shader ballShader;
    [SerializeField] private Shader blinkShader;
    [SerializeField] private Shader unlitColor;
    public ParticleSystem touchParticle;

    private Animation m_Animation;
    private exSprite m_Sprite;
    private exSpriteAnimation m_SpriteAnimation;

    public int id { get; private set; }

    public int? inCircleId;

    public bool isInCircle
    {
        get
        {
            // True whenever the ball has any parent transform; collisions are reported only while
            // it has none.
            return transform.parent != null;
        }
    }

    public bool isGhost;
    public bool removing;
    public bool shaking;
    public bool removed;
    public bool growing;
    public bool adding;
    public bool swapping;
    public bool appearing;
    public bool isItem;
    public bool isBlock;
    public bool isBlast;  //bombによるblast発生済み
    public bool removeByItem;

    public int chainCount;


    private float blinkTime;
    private bool _removeBlink;
    private bool paused;

    private void Awake()
    {
        // Legacy Animation shortcut; it is null when the object has no Animation component, which
        // Update checks before enabling it.
        m_Animation = animation;
        m_Sprite = child.GetComponent<exSprite>();
        m_SpriteAnimation = child.GetComponent<exSpriteAnimation>();
    }

    public bool removeBlink
    {
        get
        {
            return _removeBlink;
        }
        set
        {
            // Only a real change resets the blink phase, so assigning the same value every frame
            // does not restart it; 0.5 makes Blink start at sin(π·0.5) = 1, its strongest tint.
            if (_removeBlink != value)
            {
                blinkTime = 0.5f;
                _removeBlink = value;
                if (_removeBlink)
                {
                    child.renderer.material.shader = blinkShader;
                    child.renderer.material.color = Color.black;
                }
                else
                {
                    child.renderer.material.shader = unlitColor;
                    child.renderer.material.color = Color.white;
                }
            }
        }
    }

    private float _size = 1.0f;

    /// <summary>
    /// Writes the root's local scale uniformly, e.g. 0.5 gives (0.5, 0.5, 0.5); the adding
    /// coroutines write _size directly, which leaves the scale untouched.
    /// </summary>
    public float size
    {
        get
        {
            return _size;
        }
        set
        {
            _size = value;
            transform.localScale = Vector3.one * size;
        }
    }

    public Color color
    {
        get
        {
            return child.renderer.material.color;
        }
        set
        {
            child.renderer.material.color = value;
        }
    }

    /// <summary>
    /// id must be a valid index into Constants.ballColors.
    /// </summary>
    public void Init(int id)
    {
        this.id = id;
        this.color = Constants.ballColors[id];
    }

    public void Init(int id, Color color)
    {
        this.id = id;
        this.color = color;
    }

    private string SpriteName = string.Empty;

    public exAtlas atlas;
    /// <summary>
    /// Needs atlas assigned and m_Sprite cached by Awake; the sprite is looked up by name in that
    /// atlas and committed at once, and block balls also start their sprite animation when the
    /// child has one.
    /// </summary>
    public void Init(int id, string spriteName)
    {
        this.id = id;
        SpriteName = spriteName;
        m_Sprite.SetSprite(atlas, atlas.GetIndexByName(SpriteName), false);
        m_Sprite.Commit();

        // Ojamaアニメーション処理
        if (id == Constants.blockBallId
            && m_SpriteAnimation != null)
        {
            m_SpriteAnimation.Play("OjamaSpriteAnimation");
        }
    }

    public void UpdatePosition(Vector3 position)
    {
        transform.localPosition = position;
    }

    public void Pause()
    {
        paused = true;
    }

    public void Resume()
    {
        paused = false;
    }

    /// <summary>
    /// time advances at twice the given deltaTime, so removal spans 0.5 of it: up to 0.75 the
    /// sprite swells and fades, after that the whole ball shrinks, and at 1 the flag and time reset
    /// with size left at 0.
    /// </summary>
    public void UpdateRemovingAnimation(float deltaTime)
    {
        if (!removing) return;

        // Snapping the child home keeps the swell centred on the ball rather than on a mid-flight
        // position.
        if (adding)
        {
            //配置アニメーションが途中で来た場合
            child.transform.localPosition = Vector3.zero;
            adding = false;
        }

        time += deltaTime * 2.0f;

        if (time >= 1)
        {
            removing = false;
            time = 0;
            size = 0;
        }
        else if (time <= 0.75f)
        {
            // Child scale grows as 1 + 1.5t while alpha falls as 1 − 4t/3, so at t = 0.75 the
            // sprite is 2.125 times its size and fully transparent.
            var v = time * 1.5f;
            child.transform.localScale = Vector3.one * (v + 1);
            var alpha = 1 - time * (4.0f / 3.0f);
            color = new Color(color.r, color.g, color.b, alpha);
        }
        else
        {
            // With the sprite hidden, the root shrinks along a quarter cosine: t = 0.875 gives v =
            // 0.5 and size cos(π/4) ≈ 0.71, reaching 0 at t = 1.
            child.renderer.enabled = false;
            var v = (time - 0.75f) * 4.0f;
            size = Mathf.Cos(v * Mathf.PI / 2);
        }
    }

    public void PlayGrowingAnimation()
    {
        StartCoroutine(IE_PlayGrowingAnimation());
    }

    /// <summary>
    /// Lasts a quarter second of Time.deltaTime; size follows sin((t + 0.001)·π/2), so t = 0.5
    /// gives about 0.71, and the last step sets exactly 1.
    /// </summary>
    private IEnumerator IE_PlayGrowingAnimation()
    {
        growing = true;
        size = 0.00000001f;
        float time = 0;
        while (true)
        {
            float deltaTime = Time.deltaTime * 4;
            time += deltaTime;
            if (time >= 1)
            {
                growing = false;
                time = 0;
                size = 1;
                break;
            }

            var v = time + 0.001f;
            size = Mathf.Sin(v * Mathf.PI / 2);
            yield return null;
        }
    }

    private Vector3 addingBasePosition = Vector3.zero;

    public void PlayAddingAnimation(Vector3 position)
    {
        StartCoroutine(IE_PlayAddingAnimation(position));
    }

    /// <summary>
    /// The child starts at the given world position and travels to the root's position along a Lerp
    /// by raw time, with a vertical lift of up to 80 units added on top; the root itself does not
    /// move.
    /// </summary>
    private IEnumerator IE_PlayAddingAnimation(Vector3 position)
    {
        child.transform.position = position;
        addingBasePosition = child.transform.position;
        adding = true;
        var amp = Vector3.up * 80;
        float time = 0;
        while (true)
        {
            float deltaTime = 0;
            // Block balls take twice as long, 0.5 s instead of 0.25 s.
            if (id == Constants.blockBallId)
            {
                deltaTime = Time.deltaTime * 2;
            }
            else
            {
                deltaTime = Time.deltaTime * 4;
            }
            time += deltaTime;
            if (time >= 1)
            {
                child.transform.localPosition = Vector3.zero;
                adding = false;
                time = 0;
                _size = 1;
                break;
            }

            // Second half: the lift falls linearly from 80 at t = 0.5 to 0 at t = 1, e.g. t = 0.75
            // gives 40.
            if (time > 0.5f)
            {
                var v = time;
                child.transform.position = Vector3.Lerp(addingBasePosition, transform.position, time);
                child.transform.position += amp * (2 - v * 2);
            }
            else
            {
                // First half: the lift rises along 1 − (1 − 2t)², e.g. t = 0.25 gives 0.75 × 80 =
                // 60, peaking at 80 when t = 0.5.
                var v = time;
                _size = 0;
                child.transform.position = Vector3.Lerp(addingBasePosition, transform.position, time);
                child.transform.position += amp * (1 - (1 - v * 2) * (1 - v * 2));
            }

            yield return null;
        }
    }

    public void PlayItemShootAnimation(Vector3 position, Vector3 targetPosition)
    {
        StartCoroutine(IE_PlayItemShootAnimation(position, targetPosition));
    }

    /// <summary>
    /// Public, so a caller can yield on it directly; unlike adding, it first moves the root to
    /// targetPosition, so the child flies from position to the target.
    /// </summary>
    public IEnumerator IE_PlayItemShootAnimation(Vector3 position, Vector3 targetPosition)
    {
        child.transform.position = position;
        addingBasePosition = child.transform.position;

        transform.position = targetPosition;
        adding = true;
        var amp = Vector3.up * 80;
        float time = 0;
        while (true)
        {
            float deltaTime = Time.deltaTime * 4;

            time += deltaTime;
            if (time >= 1)
            {
                child.transform.localPosition = Vector3.zero;
                adding = false;
                time = 0;
                _size = 1;
                break;
            }

            // Here the descent is parabolic rather than linear: v = (t − 0.5)·2, so t = 0.75 gives
            // v = 0.5 and a lift of (1 − 0.25) × 80 = 60.
            if (time > 0.5f)
            {
                var v = (time - 0.5f) * 2;
                child.transform.position = Vector3.Lerp(addingBasePosition, transform.position, time);
                child.transform.position += amp * (1 - v * v);
            }
            else
            {
                var v = time * 2;
                _size = 0;
                child.transform.position = Vector3.Lerp(addingBasePosition, transform.position, time);
                child.transform.position += amp * (1 - (1 - v) * (1 - v));
            }

            yield return null;
        }
    }

    public void PlayItemAnimation(Vector3 appearPosition)
    {
        StartCoroutine(IE_PlayItemAnimation(appearPosition));
    }

    private Vector3 appearBasePosition = Vector3.zero;

    private ParticleSystem appearParticle;

    /// <summary>
    /// Spawns a particle system under the child so it follows the flight, then moves the child over
    /// half a second toward the root's position along a sideways bulge; at the end the particles
    /// are stopped.
    /// </summary>
    private IEnumerator IE_PlayItemAnimation(Vector3 appearPosition)
    {
        child.transform.position = appearPosition;
        appearBasePosition = appearPosition;

        appearParticle = (ParticleSystem)GameObject.Instantiate(appearParticlePrefab);
        appearParticle.transform.parent = child.transform;
        appearParticle.transform.localPosition = Vector3.zero;

        appearing = true;
        float time = 0;
        while (true)
        {
            float deltaTime = Time.deltaTime * 2;

            time += deltaTime;
            if (time >= 1)
            {
                child.transform.localPosition = Vector3.zero;
                ///転結エフェクトだけ早く終わらす
                appearParticle.Stop();
                time = 0;
                appearing = false;
                break;
            }

            // The bulge leans to the side the start point is on, x ≥ 0 counting as positive; at t
            // = 0.5 the Lerp factor t² is 0.25 and the sideways offset is at its peak of 2.
            var x = appearBasePosition.x >= 0 ? 1 : -1;
            var rad = Mathf.PI * time;
            Vector3 curve = new Vector3(x, 0, 0) * Mathf.Sin(rad) * 2;
            child.transform.position = Vector3.Lerp(appearBasePosition, transform.position, Mathf.Pow(time, 2)) + curve;
            yield return null;
        }
    }

    Material defaultMaterial;
    /// <summary>
    /// The child glides from its current world position to the root's position in 0.3 s with
    /// ease-in cubic, then snaps back to local zero and clears swapping.
    /// </summary>
    public void PlaySwapAnimation(Vector3 position)
    {
        var basePosition = child.transform.position;
        Action<float> act = delegate(float v)
        {
            child.transform.position = Vector3.Lerp(basePosition, transform.position, v);
        };
        Action<float> oncomplete = delegate(float v)
        {
            child.transform.localPosition = Vector3.zero;
            swapping = false;
        };
        iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 1f, "time", 0.3f, "easetype", iTween.EaseType.easeInCubic,
            "onupdate", act, "oncomplete", oncomplete));
        swapping = true;
    }

    /// <summary>
    /// Started by name, so it can also be stopped by name with StopCoroutine.
    /// </summary>
    public void PlaySmokeAnimation()
    {
        StartCoroutine("IE_PlaySmokeAnimation");
    }

    /// <summary>
    /// The smoke grows to 1.6 over 0.4 s, holds for the rest of a 5 s wait, shrinks over 0.4 s, and
    /// is deactivated only after iTween reports the shrink finished.
    /// </summary>
    private IEnumerator IE_PlaySmokeAnimation()
    {
        int seq = 0;
        smoke.transform.localScale = Vector3.zero;
        smoke.SetActive(true);
        iTween.ScaleTo(smoke, iTween.Hash("scale", Vector3.one * 1.6f, "time", 0.4f, "islocal", true));

        yield return new WaitForSeconds(5);

        iTween.ScaleTo(smoke, iTween.Hash("scale", Vector3.zero, "time", 0.4f, "islocal", true,
            "oncomplete", new Action<Vector3>((v) =>
            {
                seq++;
            })));

        // seq becomes 1 in the shrink's oncomplete callback; until then the loop yields once per
        // frame.
        while (seq <= 0)
        {
            yield return new WaitForEndOfFrame();
        }

        smoke.SetActive(false);
    }

    void Update()
    {
        if (isGhost)
        {
            time += Time.deltaTime;
            // Ghost balls pulse around Constants.ghostBaseScale by up to ghostAnimationRange,
            // completing ghostAnimationSpeed cycles per second.
            var rad = time * Mathf.PI * 2 * Constants.ghostAnimationSpeed;
            transform.localScale = Vector3.one * (Constants.ghostBaseScale + Mathf.Sin(rad) * Constants.ghostAnimationRange);
        }

        // While appearing, the removal animation is stepped too; it does nothing unless removing
        // is set.
        if (appearing)
        {
            UpdateRemovingAnimation(Time.deltaTime);
        }

        if (removeBlink)
        {
            Blink();
        }

        //Ojamaは常時アニメーション
        if (id == Constants.blockBallId
            && !paused 
            && m_Animation != null
            && m_Animation.enabled == false)
        {
            // Pause only blocks this re-enabling and the shaking; coroutines and tweens keep
            // running.
            m_Animation.enabled = true;
        }

        if (shaking && !paused)
        {
            Shake();
        }
    }

    public void BurstAndDestroy()
    {
        StartCoroutine(IE_Burst());
    }

    /// <summary>
    /// Pushes the ball 400 local units outward from its parent's origin over 1 s with ease-out
    /// expo, fading as it goes, then hides the child and destroys the object once the tween
    /// completes.
    /// </summary>
    private IEnumerator IE_Burst()
    {
        bool isDone = false;
        Color color = Color.white;
        // A ball exactly at the parent's origin gets a zero direction, so it stays put and its
        // alpha is 0 from the first update.
        var direction = transform.localPosition.normalized;
        var pos = transform.localPosition + direction * 400;
        iTween.MoveTo(gameObject, iTween.Hash("position", pos, "time", 1f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo,
            "onupdate", new Action<float>(delegate(float v)
            {
                // Alpha is the remaining distance over 400: 1 at the start, 0.5 halfway, 0 on
                // arrival; the local colour is white, so each update writes white with that alpha.
                color.a = Vector3.Distance(pos, transform.localPosition) / 400;
                child.renderer.material.color = color;
            }),
            "oncomplete", new Action<Vector3>(delegate(Vector3 v)
            {
                isDone = true;
                child.SetActive(false);
            })));
        while (!isDone)
        {
            yield return new WaitForEndOfFrame();
        }
        Destroy(gameObject);
    }

    /// <summary>
    /// Shared by the ghost pulse in Update and by UpdateRemovingAnimation.
    /// </summary>
    private float time;
    private void Blink()
    {
        // blinkTime stays in [0, 1), so sin(π·blinkTime) stays between 0 and 1 and the grey tint
        // pulses once per second, peaking at (0.5, 0.5, 0.5) with alpha 0.
        var t = Mathf.PI * blinkTime;
        var color = new Color(0.5f, 0.5f, 0.5f, 0);
        child.renderer.material.color = color * Mathf.Sin(t);
        blinkTime += Time.deltaTime;
        // A loop rather than one subtraction keeps the phase in range even after a frame longer
        // than a second.
        while (blinkTime >= 1)
        {
            blinkTime--;
        }
    }

    private void Shake()
    {
        // Random.Range with int bounds excludes the upper one, so each axis gets −1 or +1 times
        // 1.2, one of four diagonal offsets each frame.
        child.transform.localPosition = Vector3.right * (UnityEngine.Random.Range(0, 2) * 2 - 1) * 1.2f
            + Vector3.up * (UnityEngine.Random.Range(0, 2) * 2 - 1) * 1.2f;
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (!isInCircle && !isGhost)
        {
            // Looks up the scene's Circle on every hit and hands it this free, non-ghost ball.
            var circle = (Circle)FindObjectOfType(typeof(Circle));
            circle.OnHit(this);
        }
    }
}
