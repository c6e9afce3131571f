/*
 * Unity UI components that draw text and images with custom motion and geometry. HudTextPlus shows
 * a Text that either drifts each physics step or tweens to a point, and can fade its color along
 * with an inline ImagePlus. ImagePlus, LightwallUI and PointsUI override OnPopulateMesh to build
 * their own quads: ImagePlus from a stored vertex list, the other two from the live particles of a
 * ParticleSystem on the same object. ScrollRectPlus forwards drag events to callbacks. SpriteAsset
 * builds a static, lazily filled name-to-SpriteInfo table with normalized atlas UVs for each
 * sprite.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.Events;

/// <summary>
/// HUD 텍스트
/// </summary>
public class HudTextPlus : MonoBehaviour
{

    public enum Mode { Position, Direction }

    public Text Text_;
    /// <summary>
    /// Looks up the Text component on first access and caches it, so later calls skip GetComponent;
    /// Outline below works the same way.
    /// </summary>
    public Text Text { get { if(Text_==null) Text_ = GetComponent<Text>(); return Text_; } set { Text_ = value; } }

    public Outline Outline_;
    public Outline Outline { get { if (Outline_ == null) Outline_ = GetComponent<Outline>(); return Outline_; } set { Outline_ = value; } }

    public float Speed;
    public Mode MoveMode;
    public Vector3 Direction;

    /// <summary>
    /// Moves the text only in Direction mode; in Position mode the tweens started by Show do the
    /// moving. Each physics step adds Direction * Speed * fixedDeltaTime, so Speed 50 with a 0.02
    /// step moves 1 unit along Direction.
    /// </summary>
    public void FixedUpdate()
    {
        if(MoveMode == Mode.Direction) transform.position += (Direction * Speed * Time.fixedDeltaTime);
    }

    /// <summary>
    /// Fades the text color from origin to dest over time. When the forward tween finishes, the
    /// object's Save extension is called.
    /// </summary>
    public void SetTween(float time, Color origin, Color dest)
    {
        var root = Text.CreateTweenGra(origin, dest, time);
        root.StartForward();

        root.OnForwardFinish = () =>
        {
            this.gameObject.Save();
        };

        TextPlus textPlus = Text.GetComponent<TextPlus>();
        // If the text carries a TextPlus whose ImagePlus is drawing, that image's color is
        // multiplied by the same endpoints, so inline images fade in step with the text.
        if(textPlus != null && textPlus.ImagePlus.Draw)
        {
            var color = textPlus.ImagePlus.color;
            textPlus.ImagePlus.CreateTweenGra(color * origin, color * dest, time, true, true, Curve.EaseOutQuad, false);
        }
    }

    public void SetOutline(Color color, Vector2 size)
    {
        Outline.effectColor = color;
        Outline.effectDistance = size;
    }

    public void SetDirection(Vector3 direction)
    {
        Direction = direction;
    }

    /// <summary>
    /// Starts a constant upward drift at speed in Direction mode, with the outline off and the
    /// color reset to white.
    /// </summary>
    public void Show(string str, int size, float speed)
    {
        MoveMode = Mode.Direction;
        Outline.enabled = false;
        Text.text = str;
        Text.color = Color.white;
        Text.fontSize = size;
        Speed = speed;
        Direction = Vector3.up;
    }

    /// <summary>
    /// Tweens the text toward dest over time in Position mode. Direction is set but not used,
    /// because FixedUpdate only moves the text in Direction mode.
    /// </summary>
    public void Show(string str, int size, float time, Vector3 dest)
    {
        MoveMode = Mode.Position;
        Outline.enabled = false;
        Text.text = str;
        Text.color = Color.white;
        Text.fontSize = size;
        Direction = Vector3.up;
        var root = Text.CreateTweenVec2D(dest, time);
        root.StartForward();
    }

    /// <summary>
    /// Same as the dest-only overload but starts from origin, and leaves the text color as it is
    /// instead of resetting it to white.
    /// </summary>
    public void Show(string str, int size, float time, Vector3 origin, Vector3 dest)
    {
        MoveMode = Mode.Position;
        Outline.enabled = false;
        Text.text = str;
        Text.fontSize = size;
        Direction = Vector3.up;
        var root = Text.CreateTweenVec2D(origin, dest, time);
        root.StartForward();
    }
}

/// <summary>
/// 이미지
/// </summary>
public class ImagePlus : Image
{
    private Text Text_;
    /// <summary>
    /// Searches this object and its parents for a Text and caches the first one found.
    /// </summary>
    public Text Text { get { if (Text_ == null) Text_ = GetComponentInParent<Text>(); return Text_; } set { Text_ = value; } }

    public bool Draw;
    public List<UIVertex[]> VerticesList;

    /// <summary>
    /// Rebuilds the quads from vertexList, which is read in groups of four, so its count must be a
    /// multiple of four. Each vertex color is tinted by this image's color. The mesh is filled into
    /// empty at once, and a vertex refresh is also requested later through a delayed coroutine
    /// call.
    /// </summary>
    public void UpdateStatus(bool draw, VertexHelper empty, List<UIVertex> vertexList)
    {
        Draw = draw;

        // Loads the atlas sprite only while playing, and only when drawing is on and no sprite is
        // assigned yet.
        if(Draw && Application.isPlaying && sprite == null)
        {
            sprite = ManaReso.LoadSprite("Atlas", Folder.Atlas);
        }

        // A new list is made on every call, so quads from an earlier call are discarded even if
        // vertexList is not Valid.
        VerticesList = new List<UIVertex[]>();
        if (vertexList.Valid())
        {
            for (int i = 0; i < vertexList.Count; i += 4)
            {
                var vertex1 = vertexList[i];
                var vertex2 = vertexList[i + 1];
                var vertex3 = vertexList[i + 2];
                var vertex4 = vertexList[i + 3];

                vertex1.color = vertex1.color * color;
                vertex2.color = vertex2.color * color;
                vertex3.color = vertex3.color * color;
                vertex4.color = vertex4.color * color;

                VerticesList.Add(new UIVertex[] { vertex1, vertex2, vertex3, vertex4 });
            }
        }

        OnPopulateMesh(empty);

        StartCoroutine(Auxiliary.IDelayCall(delegate  { SetVerticesDirty(); }, 2));
    }

    /// <summary>
    /// Emits nothing unless Draw is set and VerticesList is Valid, so the image stays invisible
    /// until UpdateStatus has supplied vertices.
    /// </summary>
    protected override void OnPopulateMesh(VertexHelper toFill)
    {
        toFill.Clear();
        if (Draw && VerticesList.Valid())
        {
            for (int i = 0; i < VerticesList.Count; i++)
                toFill.AddUIVertexQuad(VerticesList[i]);
        }
    }
}

/// <summary>
/// 빛의 벽
/// </summary>
public class LightwallUI : Image
{
    private ParticleSystem _ParticleSystem;
    public ParticleSystem ParticleSystem { get { if (_ParticleSystem == null) _ParticleSystem = GetComponent<ParticleSystem>(); return _ParticleSystem; } set { _ParticleSystem = value; } }

    /// <summary>
    /// Marks the graphic dirty every frame so OnPopulateMesh runs again and the quads follow the
    /// moving particles.
    /// </summary>
    private void Update()
    {
        this.SetAllDirty();
    }

    public void Begin()
    {
        // Returns without playing when no ParticleSystem is found on this object.
        if (ParticleSystem == null) return;

        ParticleSystem.Play();
    }

    protected override void OnPopulateMesh(VertexHelper toFill)
    {
        if (ParticleSystem == null) { Debug.Log("There is no ParticalSystem"); return; }

        toFill.Clear();

        // Sizes the buffer to the current particle count, so GetParticles fills the whole array
        // and each live particle becomes one quad.
        ParticleSystem.Particle[] particles = new ParticleSystem.Particle[ParticleSystem.particleCount];

        ParticleSystem.GetParticles(particles);


        for (int i = 0; i < particles.Length; i++)
        {
            DrawParticle(toFill, particles[i]);
        }
    }

    /// <summary>
    /// Builds one quad that starts at the particle and extends along +dirX, centered on it along
    /// dirY. With sprite 50x50 and size 0, particleScale is 0, so the half-height is 0.5*50/25 = 1
    /// and the length is 5*50/25 = 10.
    /// </summary>
    protected void DrawParticle(VertexHelper toFill, ParticleSystem.Particle particle)
    {
        UIVertex[] vs = new UIVertex[4];

        Vector3 dirY = new Vector3(0.0f, 1.0f, 0.0f);
        Vector3 dirX = new Vector3(1.0f, 0.0f, 0.0f);
        // Rotations within 0.0005 of zero keep the axis-aligned directions and skip the
        // trigonometry. particle is a struct copy, so converting its rotation to radians does not
        // touch the system's particle.
        if (System.Math.Abs(particle.rotation) > 0.0005f)
        {
            particle.rotation *= Mathf.Deg2Rad;
            dirY = new Vector3(-Mathf.Sin(particle.rotation), Mathf.Cos(particle.rotation), 0);
            dirX = new Vector3(Mathf.Cos(particle.rotation), Mathf.Sin(particle.rotation), 0);
        }
        Vector3 particlePos = particle.position;
        // Only x is stretched by 140; y and z keep the particle-space values.
        particlePos.x *= 140.0f;

        float imageScale = 25.0f;
        // The current particle size is multiplied by 15 and added to 1 in every extent, so a
        // zero-size particle still gets the base quad.
        float particleScale = particle.GetCurrentSize(ParticleSystem) * 15;
        vs[0].position = particlePos + 0.5f * (1 + particleScale) * dirY * sprite.rect.height / imageScale;
        vs[1].position = particlePos + 0.5f * (1 + particleScale) * dirY * sprite.rect.height / imageScale + 5 * (1 + particleScale) * dirX * sprite.rect.width / imageScale;
        vs[2].position = particlePos - 0.5f * (1 + particleScale) * dirY * sprite.rect.height / imageScale + 5 * (1 + particleScale) * dirX * sprite.rect.width / imageScale;
        vs[3].position = particlePos - 0.5f * (1 + particleScale) * dirY * sprite.rect.height / imageScale;
        vs[0].color = particle.GetCurrentColor(ParticleSystem);
        vs[1].color = particle.GetCurrentColor(ParticleSystem);
        vs[2].color = particle.GetCurrentColor(ParticleSystem);
        vs[3].color = particle.GetCurrentColor(ParticleSystem);
        // UVs span the full 0..1 texture range in the same corner order as the positions:
        // top-left, top-right, bottom-right, bottom-left.
        vs[0].uv0 = new Vector2(0.0f, 1.0f);
        vs[1].uv0 = new Vector2(1.0f, 1.0f);
        vs[2].uv0 = new Vector2(1.0f, 0.0f);
        vs[3].uv0 = new Vector2(0.0f, 0.0f);
        toFill.AddUIVertexQuad(vs);
    }
}

/// <summary>
/// 포커스 포인트
/// </summary>
public class PointsUI : Image
{
    private ParticleSystem _ParticleSystem;
    public ParticleSystem ParticleSystem { get { if (_ParticleSystem == null) _ParticleSystem = GetComponent<ParticleSystem>(); return _ParticleSystem; } set { _ParticleSystem = value; } }

    private void Update()
    {
        this.SetAllDirty();
    }

    public void Begin()
    {
        if (ParticleSystem == null) return;

        ParticleSystem.Play();
    }

    protected override void OnPopulateMesh(VertexHelper toFill)
    {
        if (ParticleSystem == null) { Debug.Log("There is no ParticalSystem"); return; }

        toFill.Clear();

        ParticleSystem.Particle[] particles = new ParticleSystem.Particle[ParticleSystem.particleCount];
        ParticleSystem.GetParticles(particles);


        for (int i = 0; i < particles.Length; i++)
        {
            DrawParticle(toFill, particles[i]);
        }
    }

    /// <summary>
    /// Builds a quad centered on the particle whose half-extents are the sprite size divided by 15,
    /// so a 30x30 sprite gives a quad reaching 2 units each way.
    /// </summary>
    protected void DrawParticle(VertexHelper toFill, ParticleSystem.Particle particle)
    {
        UIVertex[] vs = new UIVertex[4];

        Vector3 dirY = new Vector3(0.0f, 1.0f, 0.0f);
        Vector3 dirX = new Vector3(1.0f, 0.0f, 0.0f);
        if (System.Math.Abs(particle.rotation) > 0.0005f)
        {
            particle.rotation *= Mathf.Deg2Rad;
            dirY = new Vector3(-Mathf.Sin(particle.rotation), Mathf.Cos(particle.rotation), 0);
            dirX = new Vector3(Mathf.Cos(particle.rotation), Mathf.Sin(particle.rotation), 0);
        }
        Vector3 particlePos = particle.position;
        // Remaps axes: the particle's y, times 140, becomes screen x and its z, times 10, becomes
        // screen y. The original x is dropped.
        particlePos.x = particlePos.y * 140.0f;
        particlePos.y = particlePos.z * 10;

        float imageScale = 15.0f;
        vs[0].position = particlePos + dirY * sprite.rect.height / imageScale - dirX * sprite.rect.width / imageScale;
        vs[1].position = particlePos + dirY * sprite.rect.height / imageScale + dirX * sprite.rect.width / imageScale;
        vs[2].position = particlePos - dirY * sprite.rect.height / imageScale + dirX * sprite.rect.width / imageScale;
        vs[3].position = particlePos - dirY * sprite.rect.height / imageScale - dirX * sprite.rect.width / imageScale;
        vs[0].color = particle.GetCurrentColor(ParticleSystem);
        vs[1].color = particle.GetCurrentColor(ParticleSystem);
        vs[2].color = particle.GetCurrentColor(ParticleSystem);
        vs[3].color = particle.GetCurrentColor(ParticleSystem);
        vs[0].uv0 = new Vector2(0.0f, 1.0f);
        vs[1].uv0 = new Vector2(1.0f, 1.0f);
        vs[2].uv0 = new Vector2(1.0f, 0.0f);
        vs[3].uv0 = new Vector2(0.0f, 0.0f);
        toFill.AddUIVertexQuad(vs);
    }
}

/// <summary>
/// 드레그
/// </summary>
public class ScrollRectPlus : ScrollRect
{
    public UnityAction<UnityEngine.EventSystems.PointerEventData> DragEvent;
    public UnityAction<UnityEngine.EventSystems.PointerEventData> EndDragEvent;

    /// <summary>
    /// The base scroll runs first, so content has already moved when DragEvent is invoked.
    /// </summary>
    public override void OnDrag(UnityEngine.EventSystems.PointerEventData eventData)
    {
        base.OnDrag(eventData);
        if (DragEvent != null) DragEvent(eventData);
    }

    /// <summary>
    /// EndDragEvent fires after the base class has finished its end-of-drag handling.
    /// </summary>
    public override void OnEndDrag(UnityEngine.EventSystems.PointerEventData eventData)
    {
        base.OnEndDrag(eventData);
        if (EndDragEvent != null) EndDragEvent(eventData);
    }
}

/// <summary>
/// SpriteInfo
/// </summary>
public class SpriteInfo
{
    public float Width;
    public float Height;
    public string Name;
    public Sprite Sprite;
    public List<Vector2> UvList;
}

/// <summary>
/// SpriteInfo 정보
/// </summary>
public class SpriteAsset : MonoBehaviour
{
    public static Dictionary<string, SpriteInfo> _SpriteInfoDic;
    /// <summary>
    /// Builds the table on first read. Setting it directly replaces the cache without a rebuild.
    /// </summary>
    public static Dictionary<string, SpriteInfo> SpriteInfoDic { get { if (_SpriteInfoDic == null) GetSpriteInfo(); return _SpriteInfoDic; } set { _SpriteInfoDic = value; } }

    /// <summary>
    /// Outside play mode the asset array stays empty, so the table comes out empty. During play
    /// each Sprite in the atlas bundle gets an entry keyed by its name. A repeated name makes
    /// Dictionary.Add throw.
    /// </summary>
    public static void GetSpriteInfo()
    {
        Object[] array = new Object[0];
        Texture2D atlas = new Texture2D(0, 0);

        if (Application.isPlaying)
        {
            array = Bundle.Atlas.LoadAllAssets();
            atlas = Bundle.Atlas.LoadAsset<Texture2D>("Atlas");
        }

        _SpriteInfoDic = new Dictionary<string, SpriteInfo>();

        for (int i = 0; i < array.Length; i++)
        {
            if (array[i] is Sprite)
            {
                Sprite sprite = (Sprite)array[i];

                SpriteInfo spriteInfo = new SpriteInfo();

                spriteInfo.Sprite = sprite;
                spriteInfo.Name = sprite.name;
                spriteInfo.Width = sprite.rect.width;
                spriteInfo.Height = sprite.rect.height;

                float width = (float)atlas.width;
                float height = (float)atlas.height;
                // Converts the sprite's pixel rect into 0..1 atlas coordinates. A rect from x 64
                // to 128 in a 256-wide atlas gives u from 0.25 to 0.5.
                Vector2 min = new Vector2(sprite.rect.xMin / width, sprite.rect.yMin / height);
                Vector2 max = new Vector2(sprite.rect.xMin / width, sprite.rect.yMax / height);
                Vector2 max2 = new Vector2(sprite.rect.xMax / width, sprite.rect.yMax / height);
                Vector2 min2 = new Vector2(sprite.rect.xMax / width, sprite.rect.yMin / height);

                // The corners are stored as top-left, top-right, bottom-right, bottom-left, the
                // same winding the particle quads above use for uv0.
                spriteInfo.UvList = new List<Vector2>();
                spriteInfo.UvList.Add(max);
                spriteInfo.UvList.Add(max2);
                spriteInfo.UvList.Add(min2);
                spriteInfo.UvList.Add(min);

                _SpriteInfoDic.Add(spriteInfo.Name, spriteInfo);

            }
        }
    }
}

/// <summary>
/// ImageInfo
/// </summary>
public class ImageInfo
{
    public int Left;
    public int Right;
    public SpriteInfo SpriteInfo;
}
