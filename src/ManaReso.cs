/*
 * Loads assets, caches them by name, and recycles their instances through per-type pools of
 * inactive objects. Synchronous Get overloads first take an instance from the pool and otherwise
 * load the prefab through Bundle and instantiate it. Save returns an instance to the pool.
 * Asynchronous loads are queued as actions in AsyncList. IAsyncLoad starts one queued action only
 * when RequestList is empty. IAsyncInstancitate then handles the front of InstantiateList once its
 * bundle request is done. RegistImmed must run first, because it sets Instance, creates the
 * "ObjPool" holder and starts both coroutines.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

  public class ManaReso : Regist
  {
    /// <summary>
    /// 异步加载的请求和缓存
    /// </summary>
    public static List<UnityAction> AsyncList = new List<UnityAction>();
    /// <summary>
    /// 请求列表
    /// </summary>
    public static List<AssetBundleRequest> RequestList = new List<AssetBundleRequest>();
    /// <summary>
    /// 异步实例化列表
    /// </summary>
    public static List<KV<AsyncRequest, UnityAction>> InstantiateList = new List<KV<AsyncRequest, UnityAction>>();

    /// <summary>
    /// 异步加载锁
    /// </summary>
    public static bool AsyncLoadLock = false;
    /// <summary>
    /// 异步实例化锁
    /// </summary>
    public static bool AsyncInstantiateLock = false;


    /// <summary>
    /// 加载协程资源
    /// </summary>
    public static Coroutine CoroLoad;
    /// <summary>
    /// 实例化协程资源
    /// </summary>
    public static Coroutine CoroInstantiate;

    /// <summary>
    /// 字典缓存:缓存过的游戏物体
    /// </summary>
    public static Dictionary<string, UnityEngine.Object> ObjDic = new Dictionary<string, UnityEngine.Object>();
    /// <summary>
    /// 字典缓存:游戏对象池中生成的物体
    /// </summary>
    public static Dictionary<string, Transform> TraDic = new Dictionary<string, Transform>();
    /// <summary>
    /// 字典缓存:游戏物体 类型
    /// </summary>
    public static Dictionary<GameObject, ObjType> ObjPoolDic = new Dictionary<GameObject, ObjType>();
    /// <summary>
    /// 对象池中拥有不同类型物体的缓存
    /// </summary>
    public static Dictionary<ObjType, List<Transform>> ObjectPool = new Dictionary<ObjType, List<Transform>>();

    /// <summary>
    /// 实例
    /// </summary>
    public static ManaReso Instance = null;

    /// <summary>
    /// 构造方法
    /// </summary>                                           
    public ManaReso()
    {
    }
    /// <summary>
    /// 注册管理类
    /// </summary>
    public override bool RegistImmed()
    {
      // When the base call returns true, this method returns true at once and none of the setup
      // below runs.
      if (base.RegistImmed())
        return true;

      Instance = this;
      // The holder is parented under this manager and deactivated, so pooled objects parked under
      // it stay hidden. It is registered under its own name so Save can find it with
      // Get("ObjPool"). If the setup ran a second time, Dictionary.Add would throw on the
      // duplicate key.
      Transform poolTra = new GameObject("ObjPool").transform;
      poolTra.parent = this.transform;
      poolTra.SetActive(false);
      TraDic.Add(poolTra.name, poolTra);

      // The handles are kept so that StopAsync can stop both loops on this component.
      CoroLoad = this.StartCoroutine(IAsyncLoad());
      CoroInstantiate = this.StartCoroutine(IAsyncInstancitate());

      return false;
    }

    /// <summary>
    /// 获取物体
    /// </summary>
    public static T Get<T>(string goName, bool warn = true)
    {
      Transform goTra;
      // A name that is missing throws, with the name as the message, only when warn is true;
      // otherwise default(T) is returned. A name that is found but lacks T always throws.
      if (TraDic.TryGetValue(goName, out goTra))
      {
        T go = goTra.GetComponent<T>();
        if (go == null)
          throw new System.Exception(goName);
        return go;
      }

      if (warn) throw new System.Exception(goName);
      return default(T);
    }
    /// <summary>
    /// 获取物体
    /// </summary>
    public static T[] Gets<T>(string goName, bool warn = true)
    {
      Transform goTra;
      if (TraDic.TryGetValue(goName, out goTra))
      {
        // GetComponentsInChildren also searches the named object itself, not only its descendants.
        T[] go = goTra.GetComponentsInChildren<T>();
        if (go == null)
          throw new System.Exception(goName);
        return go;
      }

      if (warn) throw new System.Exception(goName);
      return null;
    }
    /// <summary>
    /// 获取物体
    /// </summary>
    public static Transform Get(string goName, bool warn = true)
    {
      Transform goTra;
      // This is a raw lookup of a registered name; warn has the same meaning as in Get<T>.
      if (TraDic.TryGetValue(goName, out goTra))
        return goTra;

      if (warn) throw new System.Exception(goName);
      return null;
    }

    /// <summary>
    /// 资源释放
    /// </summary>
    public static void Release()
    {
      Bundle.Discard.Unload(false);
    }

    /// <summary>
    /// 储存物体
    /// </summary>
    public static void Save<T>(T t, bool warn = false) where T : Component
    {
      Save(t.gameObject, warn);
    }
    /// <summary>
    /// 储存物体
    /// </summary>
    public static void Save(GameObject go, bool warn = false)
    {
      ObjType ot;
      // Only objects recorded in ObjPoolDic can be pooled, which means objects created with a type
      // other than ObjType.Null or by the async paths; anything else throws.
      if (!ObjPoolDic.TryGetValue(go, out ot))
        throw new System.Exception();

      List<Transform> tempList;
      if (ObjectPool.TryGetValue(ot, out tempList))
      {
        // Saving the same object twice returns quietly when warn is true and throws otherwise.
        // Note that here warn defaults to false, the opposite of Get.
        if (tempList.Contains(go.transform))
        {
          if (warn) return;
          else throw new System.Exception();
        }

        // The object is deactivated, added to the end of its list and parked under ObjPool.
        // Get(ObjType) takes from index 0, so pooled objects are reused oldest first.
        go.SetActive(false);
        tempList.Add(go.transform);
        go.transform.SetParent(ManaReso.Get("ObjPool"));
      }
      else throw new System.Exception();
    }
    /// <summary>
    /// 是否包含在缓存池中
    /// </summary>
    public static bool Contains<T>(T t) where T : Component
    {
      return Contains(t.gameObject);
    }
    /// <summary>
    /// 是否包含在缓存池中
    /// </summary>
    public static bool Contains(GameObject go)
    {
      // This scans every pool list, so the cost grows with the total number of pooled objects.
      foreach (var item in ObjectPool)
      {
        if (item.Value.Contains(go.transform)) return true;
      }
      return false;
    }
    /// <summary>
    /// 物体对象池内获取物体
    /// </summary>
    public static Transform Get(ObjType objType)
    {
      List<Transform> tempList;
      // A missing list, an empty list or ObjType.Null all give null, which makes the callers
      // instantiate a fresh copy.
      if (ObjectPool.TryGetValue(objType, out tempList) && tempList.Count > 0)
      {
        Transform go = tempList[0];
        go.SetActive(true);
        tempList.RemoveAt(0);
        return go.transform;
      }
      return null;
    }

    #region SetOperate

    /// <summary>
    /// 物体设置文字
    /// </summary>
    public static Text SetText(string goName)
    {
      Text text = Get<Text>(goName);
      // The object's name also serves as the "UI" key for the localized string.
      text.text = Language.GetStr("UI", goName);
      return text;
    }
    /// <summary>
    /// 物体设置文字
    /// </summary>
    public static Text SetText(string goName, string str)
    {
      Text text = Get<Text>(goName);
      text.text = str;
      return text;
    }

    /// <summary>
    /// 物体设置Image
    /// </summary>
    public static Image SetSprite(string goName, Sprite sprite)
    {
      Image img = Get<Image>(goName);
      img.sprite = sprite;
      return img;
    }

    /// <summary>
    /// 物体设置显隐
    /// </summary>
    public static Transform SetActive(string goName, bool active = true)
    {
      Transform go = Get(goName);
      go.SetActive(active);
      return go;
    }

    /// <summary>
    /// 物体设置ButtonEvent
    /// </summary>
    public static Button SetButtonEvent(string goName, UnityAction onClick)
    {
      Button button = Get<Button>(goName);
      // Assigning a new event drops every earlier listener before the new one is added.
      button.onClick = new Button.ButtonClickedEvent();
      button.onClick.AddListener(onClick);
      return button;
    }
    /// <summary>
    /// 物体添加ButtonEvent
    /// </summary>
    public static Button AddButtonEvent(string goName, UnityAction onClick)
    {
      Button button = Get<Button>(goName);
      button.onClick.AddListener(onClick);
      return button;
    }
    /// <summary>
    /// 物体注入ButtonEvent
    /// </summary>
    public static Button PushButtonEvent(string goName, UnityAction onClick)
    {
      Button button = Get<Button>(goName);
      // The new listener runs first, then the old event's Invoke runs every listener registered
      // before; for example, with A already present, a click runs B and then A.
      Button.ButtonClickedEvent oldEvent = button.onClick;
      button.onClick = new Button.ButtonClickedEvent();
      button.onClick.AddListener(onClick);
      button.onClick.AddListener(oldEvent.Invoke);
      return button;
    }

    /// <summary>
    /// 物体添加ButtonEvent(一次性)
    /// </summary>
    public static Button AddButtonEventOnetime(string goName, UnityAction onClick)
    {
      Button button = Get<Button>(goName);
      // The closure captures the variable onClick, so when it runs it holds the combined delegate
      // that was registered. That lets it remove itself: the first click runs the handler and
      // unhooks it, and a second click does nothing.
      onClick += delegate { button.onClick.RemoveListener(onClick); };
      button.onClick.AddListener(onClick);
      return button;
    }
    /// <summary>
    /// 物体注入ButtonEvent(一次性)
    /// </summary>
    public static Button PushButtonEventOnetime(string goName, UnityAction onClick)
    {
      Button button = Get<Button>(goName);
      // After the first click only oldEvent.Invoke remains on the button, so the earlier listeners
      // keep working.
      onClick += delegate { button.onClick.RemoveListener(onClick); };
      Button.ButtonClickedEvent oldEvent = button.onClick;
      button.onClick = new Button.ButtonClickedEvent();
      button.onClick.AddListener(onClick);
      button.onClick.AddListener(oldEvent.Invoke);
      return button;
    }
    #endregion

    #region 同步加载

    /// <summary>
    /// 加载读取
    /// </summary>
    public static T Load<T>(string goName, Folder folder, ObjType objType = ObjType.Null) where T : UnityEngine.Object
    {
      UnityEngine.Object go;
      // The cache is keyed by name alone, so folder is ignored on a hit. The cast throws if that
      // name was first cached as a different type, for example as a Sprite and later requested as
      // a GameObject.
      if (ObjDic.TryGetValue(goName, out go))
      {
        // The pool list for objType is created on both the hit path and the miss path, so a later
        // Save never lacks a list.
        if (objType != ObjType.Null)
          ObjectPool.UniqueAdd(objType, new List<Transform>());
        return (T)go;
      }

      T t = Bundle.Load<T>(goName, folder);
      // A missing asset throws with its name before anything is cached.
      if (t == null) throw new System.Exception(goName);

      ObjDic.Add(goName, t);
      if (objType != ObjType.Null)
        ObjectPool.UniqueAdd(objType, new List<Transform>());

      return t;
    }

    /// <summary>
    /// 加载读取Sprite
    /// </summary>
    public static Sprite LoadSprite(string goName, Folder folder)
    {
      return Load<Sprite>(goName, folder);
    }

    /// <summary>
    /// 生成物体
    /// </summary>
    public static Transform Get(string goName, Folder folder, bool compile, Transform par, bool worldSpace = false,
                                ObjType objType = ObjType.Null, System.Type type = null)
    {
      // The pool is tried first; with ObjType.Null this always misses and a new instance is made.
      Transform newTra = Get(objType);
      if (newTra == null)
      {
        GameObject go = Load<GameObject>(goName, folder, objType);

        go = UnityEngine.Object.Instantiate(go, par, worldSpace);
        // Removing the "(Clone)" suffix keeps the instance name equal to the prefab name, which
        // matters when names are passed to Auxiliary.CompileDic with TraDic.
        go.name = go.name.Replace("(Clone)", string.Empty);

        if (compile)
          Auxiliary.CompileDic(go.transform, TraDic);
        // Only typed instances are recorded, so only they can later go back through Save.
        if (objType != ObjType.Null)
          ObjPoolDic.Add(go, objType);
        if (type != null)
          go.AddComponent(type);

        return go.transform;
      }

      if (compile)
        Auxiliary.CompileDic(newTra, TraDic);

      // On reuse the prefab is fetched from the ObjDic cache only to read its position. Rotation
      // and scale of the reused object are left as they were.
      GameObject prefab = Load<GameObject>(goName, folder, objType);
      newTra.SetParent(par);
      if (worldSpace)
        newTra.position = prefab.transform.position;
      else
        newTra.localPosition = prefab.transform.position;

      // A reused object may still carry the component from an earlier spawn, so it is added only
      // if absent.
      if (type != null && newTra.GetComponent(type) == null)
        newTra.AddComponent(type);
      return newTra;
    }
    /// <summary>
    /// 生成物体
    /// </summary>
    public static Transform Get(string goName, Folder folder, bool compile, Transform par, Vector3 pos,
                                ObjType objType = ObjType.Null, System.Type type = null)
    {
      Transform newTra = Get(objType);
      if (newTra == null)
      {
        GameObject go = Load<GameObject>(goName, folder, objType);

        // Here pos is a world position, and the rotation is identity only for new instances;
        // reused ones keep their rotation.
        go = UnityEngine.Object.Instantiate(go, pos, Quaternion.identity, par);
        go.name = go.name.Replace("(Clone)", string.Empty);

        if (compile)
          Auxiliary.CompileDic(go.transform, TraDic);
        if (objType != ObjType.Null)
          ObjPoolDic.Add(go, objType);
        if (type != null)
          go.AddComponent(type);

        return go.transform;
      }

      if (compile)
        Auxiliary.CompileDic(newTra, TraDic);

      newTra.SetParent(par);
      newTra.position = pos;
      if (type != null && newTra.GetComponent(type) == null)
        newTra.AddComponent(type);
      return newTra;
    }

    /// <summary>
    /// 加载星星
    /// </summary>
    public static Star GetStar()
    {
      // One of the nine slots on the current page is picked, since Random.Range(0, 9) gives 0 to
      // 8. For CurPage 2, the index is between 18 and 26.
      Slot slot = ManaGarden.SlotList[UnityEngine.Random.Range(0, 9) + Garden.CurPage * 9];
      Vector3 pos = slot.transform.position;
      // The depth is -0.35 plus a jitter between -0.01 and 0.01, giving each star a slightly
      // different z.
      pos.z = (-0.35f) + UnityEngine.Random.Range(-0.01f, 0.01f);

      Transform starTra = ManaReso.Get("Star", Folder.UI, false, null, pos, ObjType.Star);
      Star star = starTra.GetComponent<Star>();

      // The transform is spawned with no parent and then moved under the slot; Transform.parent
      // keeps the world position already set.
      starTra.parent = slot.transform;
      if (star == null)
      {
        star = starTra.AddComponent<Star>();
        star.Initialize(pos.y);
      }
      else
        star.Initialize(pos.y);

      return star;
    }
    /// <summary>
    /// 加载掉落
    /// </summary>
    public static Drop GetDrop(ObjType objType)
    {
      ManaAudio.PlayClip(Clip.DropClip);

      // The drop lands at a random point on the line from MiniLeft to the right marker, which
      // depends on GameA; for example, t = 0.5 gives the midpoint.
      Vector3 leftPos = ManaReso.Get("MiniLeft").position;
      Vector3 rightPos;
      if (ManaMiniGame.GameA) rightPos = ManaReso.Get("MiniRight1").position;
      else rightPos = ManaReso.Get("MiniRight2").position;

      Vector3 pos = Vector3.Lerp(leftPos, rightPos, UnityEngine.Random.Range(0.0f, 1.0f));

      Transform dropTra;
      // The enum name doubles as the prefab name. Only DropGold and DropDiamond are accepted; any
      // other type throws.
      if (objType == ObjType.DropGold)
        dropTra = ManaReso.Get(objType.ToString(), Folder.UI, false, null, pos, objType, typeof(DropGold));
      else if (objType == ObjType.DropDiamond)
        dropTra = ManaReso.Get(objType.ToString(), Folder.UI, false, null, pos, objType, typeof(DropDiamond));
      else
        throw new System.Exception();

      Drop drop = dropTra.GetComponent<Drop>();
      // RegistImmed and ResetStatus run on every fetch, whether the instance is new or reused from
      // the pool.
      drop.RegistImmed();
      drop.ResetStatus();
      return drop;
    }
    /// <summary>
    /// 加载花朵
    /// </summary>
    public static Flower GetFlower(FlowerInfo flowerInfo, Slot slot, bool collider)
    {
      // The flower is placed in local space under the slot. Its scale is reset because a pooled
      // instance may come back with another scale.
      Transform flowerTra = Get("Flower", Folder.Scene, false, slot.transform, false, ObjType.Flower, typeof(Flower));
      flowerTra.localScale = new Vector3(1, 1, 1);
      Flower flower = flowerTra.GetComponent<Flower>();
      flower.RegistImmed();
      flower.FlowerInfo = flowerInfo;
      flower.Slot = slot;
      flower.SetCollider(collider);
      return flower;
    }
    /// <summary>
    /// 加载花朵
    /// </summary>
    public static Flower GetFlower(FlowerInfo flowerInfo, Transform par)
    {
      // This variant sets no Slot and always disables the collider.
      Transform flowerTra = Get("Flower", Folder.Scene, false, par, false, ObjType.Flower, typeof(Flower));
      flowerTra.localScale = new Vector3(1, 1, 1);
      Flower flower = flowerTra.GetComponent<Flower>();
      flower.RegistImmed();
      flower.FlowerInfo = flowerInfo;
      flower.SetCollider(false);
      return flower;
    }
    /// <summary>
    /// 加载信息条目
    /// </summary>
    public static Text GetInfoItem()
    {
      Transform infoTra = Get("InfoItem", Folder.UI, false, ManaReso.Get("J_Info"), false, ObjType.InfoItem);
      // Moving the item to the first sibling places the newest entry at the top of J_Info.
      infoTra.SetAsFirstSibling();
      Text text = infoTra.GetComponent<Text>();
      TweenRoot tween = text.CreateTweenGra(0, 1, 0.25f, true, true, Curve.EaseOutQuad, false);
      // When the tween's backward run finishes, the text returns itself to the pool through Save.
      tween.OnBackwardFinish = delegate
      {
        Save(text);
      };
      return text;
    }
    /// <summary>
    /// 加载飘字
    /// </summary>
    public static HudText GetHudText(string str, Color color, int size, Transform posTra, Transform parTra, bool scene = true,
                                     float speed = 7.5f, float time = 0.5f, float stay = 0.5f)
    {
      Vector3 pos;
      // For scene targets, the world position is converted to screen coordinates with the main
      // camera; otherwise the position of posTra is used as is.
      if (scene)
        pos = Camera.main.WorldToScreenPoint(posTra.position);
      else
        pos = posTra.position;

      Transform hudTra = Get("HudText", Folder.UI, false, parTra, pos, ObjType.HudText, typeof(HudText));
      HudText hudText = hudTra.GetComponent<HudText>();
      hudText.Show(str, color, size, speed, time, stay);
      return hudText;
    }
    /// <summary>
    /// 加载精灵特效
    /// </summary>
    public static Transform GetElf(Flower flower, Vector4 offset, ObjType objType)
    {
      Transform tra;
      Bounds bound = flower.FlowerIcon.bounds;
      Vector3 pos = flower.FlowerIcon.transform.position;
      Transform par = flower.transform;

      // Lowering z by a random 0.001 to 0.1 gives each elf a slightly different depth.
      pos.z -= UnityEngine.Random.Range(0.001f, 0.1f);
      tra = Get(objType.ToString(), Folder.Scene, false, par, pos, objType);
      // The Elf component is expected on the first child, and it is added there if missing.
      Elf elf = tra.GetChild(0).GetComponent<Elf>();
      if (elf == null)
        elf = tra.GetChild(0).AddScript<Elf>();

      // SetEY is given 180 or 0, each about half the time.
      if (UnityEngine.Random.Range(0.0f, 1.0f) <= 0.5f)
        tra.SetEY(180);
      else
        tra.SetEY(0);

      // offset.x and offset.y scale the icon's x extent into a range, while y runs from the raw
      // offset.z to offset.w times the y extent. For example, extents (2, 3) and offset (-0.5,
      // 0.5, 0, 1) give x in [-1, 1] and y in [0, 3].
      float x = Mathf.Lerp(offset.x * bound.extents.x, offset.y * bound.extents.x, UnityEngine.Random.Range(0.0f, 1.0f));
      float y = Mathf.Lerp(offset.z, offset.w * bound.extents.y, UnityEngine.Random.Range(0.0f, 1.0f));
      tra.position += new Vector3(x, y, 0);

      elf.Flower = flower;

      // The Flower is assigned before the "Play" trigger fires, so the elf already knows its
      // flower when the animation starts.
      elf.Animator.SetTrigger("Play");
      return tra;
    }
    /// <summary>
    /// 加载SkillItem
    /// </summary>
    public static Transform GetSkillItem(SkillRoot skillRoot)
    {
      Transform skillItemTra;
      // default(SkillTab) is tested first, so a named tab equal to the default value also ends up
      // in Fd_Grid. Any tab not listed throws.
      if (skillRoot.SkillTab == default(SkillTab))
        skillItemTra = ManaReso.Get("SkillItem", Folder.UI, false, ManaReso.Get("Fd_Grid"), false, ObjType.SkillItem);
      else if (skillRoot.SkillTab == SkillTab.Store)
        skillItemTra = ManaReso.Get("SkillItem", Folder.UI, false, ManaReso.Get("Fc_Grid"), false, ObjType.SkillItem);
      else if (skillRoot.SkillTab == SkillTab.Magic)
        skillItemTra = ManaReso.Get("SkillItem", Folder.UI, false, ManaReso.Get("Fb_Grid"), false, ObjType.SkillItem);
      else if (skillRoot.SkillTab == SkillTab.Garden)
        skillItemTra = ManaReso.Get("SkillItem", Folder.UI, false, ManaReso.Get("Fa_Grid"), false, ObjType.SkillItem);
      else
        throw new System.Exception();

      // The spawned transform is stored back on skillRoot.
      skillRoot.SkillItem = skillItemTra;
      return skillItemTra;
    }
    /// <summary>
    /// 加载AchieveItem
    /// </summary>
    public static Transform GetAchieveItem()
    {
      return ManaReso.Get("AchieveItem", Folder.UI, false, ManaReso.Get("M_Grid"), false, ObjType.AchieveItem);
    }
    /// <summary>
    /// 加载烟花
    /// </summary>
    public static ParticleSystem GetFirework(Vector3 pos)
    {
      // The firework spawns at a world position with no parent, and it is replayed on every fetch,
      // including reuse.
      Transform fireworkTra = Get("Firework", Folder.Effect, false, null, pos, ObjType.Firework, typeof(Effect));
      ParticleSystem ps = fireworkTra.GetComponent<ParticleSystem>();
      ps.Play();
      return ps;
    }
    /// <summary>
    /// Spawns the LightwallUI effect under Canvas and starts it playing.
    /// </summary>
    public static ParticleSystem GetLightwall()
    {
      Transform tra = Get("LightwallUI", Folder.Effect, false, ManaReso.Get("Canvas"), false, ObjType.LightwallUI, typeof(Effect));
      ParticleSystem ps = tra.GetComponent<ParticleSystem>();
      ps.Play();
      return ps;
    }
    #endregion
    #region 异步加载

    /// <summary>
    /// 异步加载读取UnityAction
    /// </summary>
    public static void AsyncLoad(string goName, Folder folder, UnityAction callback = null)
    {
      KV<AsyncRequest, UnityAction> kv = new KV<AsyncRequest, UnityAction>();
      // The bundle request starts at once. Adding it to RequestList blocks IAsyncLoad until
      // IAsyncInstancitate removes it.
      AssetBundleRequest request = Bundle.LoadAsync(goName, folder);
      kv.Key = new AsyncRequest { Request = request, Callback = callback };
      kv.Value = delegate
      {
        // UniqueAdd keeps any asset already cached under this name.
        ObjDic.UniqueAdd(goName, request.asset);
      };

      RequestList.Add(request);
      InstantiateList.Add(kv);
    }
    /// <summary>
    /// 异步加载读取 并实例化指定数量UnityAction
    /// </summary>
    public static void AsyncLoad(string goName, int amt, Folder folder, ObjType objType, bool ui = false, bool canvas = false, UnityAction callback = null)
    {
      KV<AsyncRequest, UnityAction> kv = new KV<AsyncRequest, UnityAction>();
      AssetBundleRequest request = Bundle.LoadAsync(goName, folder);
      kv.Key = new AsyncRequest { Request = request, Callback = callback };
      // This action builds one pooled copy per call. The same pair is queued amt times, so amt = 3
      // creates three copies and invokes callback three times.
      kv.Value = delegate
      {
        ObjDic.UniqueAdd(goName, request.asset);

        // The pool list must exist before Save, which throws without it.
        if (objType != ObjType.Null)
          ObjectPool.UniqueAdd(objType, new List<Transform>());

        GameObject go;
        if (ui) go = GameObject.Instantiate(request.asset, GameObject.Find("ManagerGame").transform.GetChild(0).GetChild(0)) as GameObject;
        else go = GameObject.Instantiate(request.asset) as GameObject;

        ObjPoolDic.Add(go, objType);
        go.name = go.name.Replace("(Clone)", string.Empty);

        // Save deactivates the copy and parks it under ObjPool. For UI it is then moved back under
        // the UI container, where it stays inactive and still listed in the pool.
        Save(go);
        if (ui)
          go.SetParent(GameObject.Find("ManagerGame").transform.GetChild(0).GetChild(0));
      };

      RequestList.Add(request);
      for (int i = 0; i < amt; i++)
      {
        InstantiateList.Add(kv);
      }
    }

    /// <summary>
    /// 异步加载读取UnityAction
    /// </summary>
    public static void AddAsyncLoad(string goName, Folder folder, UnityAction callback = null)
    {
      // Wrapping the call means the bundle request is not issued until IAsyncLoad takes this
      // action from the queue.
      AsyncList.Add(delegate
      {
        AsyncLoad(goName, folder, callback);
      });
    }
    /// <summary>
    /// 异步加载读取 并实例化指定数量UnityAction
    /// </summary>
    public static void AddAsyncLoad(string goName, int amt, Folder folder, ObjType objType, bool ui = false, bool canvas = false, UnityAction callback = null)
    {
      AsyncList.Add(delegate
      {
        AsyncLoad(goName, amt, folder, objType, ui, canvas, callback);
      });
    }
    /// <summary>
    /// 异步加载玩家UnityAction
    /// </summary>
    public static void AddAsyncPlayer(string player)
    {
      AsyncList.Add(delegate
      {
        KV<AsyncRequest, UnityAction> kv = new KV<AsyncRequest, UnityAction>();
        // The asset is always "Player"; the string only chooses the pool type and which Build
        // method runs.
        AssetBundleRequest request = Bundle.LoadAsync("Player", Folder.Scene);
        kv.Key = new AsyncRequest { Request = request, Callback = null };

        kv.Value = delegate
        {
          GameObject go = GameObject.Instantiate(request.asset) as GameObject;
          go.name = go.name.Replace("(Clone)", string.Empty);
          ObjDic.UniqueAdd("Player", request.asset);
          ObjType ot;
          if (player == "PlayerPink")
          {
            ot = ObjType.PlayerPink;
            // ObjectPool.Add throws if that player type already has a list, so each player type
            // can go through here only once.
            ObjectPool.Add(ot, new List<Transform>());
            go.AddScript<Player>().BuildPink();
            ObjPoolDic.Add(go, ot);
          }
          else if (player == "PlayerBlond")
          {
            ot = ObjType.PlayerBlond;
            ObjectPool.Add(ot, new List<Transform>());
            go.AddScript<Player>().BuildBlond();
            ObjPoolDic.Add(go, ot);
          }
          else if (player == "PlayerBrown")
          {
            ot = ObjType.PlayerBrown;
            ObjectPool.Add(ot, new List<Transform>());
            go.AddScript<Player>().BuildBrown();
            ObjPoolDic.Add(go, ot);
          }
          else
          {
            // An unknown player name throws inside the delayed action.
            throw new System.Exception();
          }
          // The player copy goes straight into its pool, inactive, until it is fetched with Get.
          Save(go);
        };

        RequestList.Add(request);
        InstantiateList.Add(kv);
      });
    }
    /// <summary>
    /// 停止异步协程
    /// </summary>
    public void StopAsync()
    {
      // Queued actions and requests stay in their lists after the loops stop.
      this.StopCoroutine(CoroLoad);
      this.StopCoroutine(CoroInstantiate);
    }

    /// <summary>
    /// 异步加载协程
    /// </summary>
    public static IEnumerator IAsyncLoad()
    {
      while (true)
      {
        // No new queued action starts while any request is still outstanding, so loads run one at
        // a time. For a queue [A, B], B waits until the request issued by A has been handled.
        if (RequestList.Count > 0) yield return null;
        else if (AsyncList.Valid() && !AsyncLoadLock)
        {
          AsyncLoadLock = true;
          // The lock holds until DelayCall fires; then the head action runs and is removed.
          Auxiliary.Instance.DelayCall(delegate
          {
            AsyncLoadLock = false;
            AsyncList[0].SafeInvoke();
            AsyncList.RemoveAt(0);
          }, 1);
          yield return null;
        }
        else yield return null;
      }
    }
    /// <summary>
    /// 异步实例化协程
    /// </summary>
    public static IEnumerator IAsyncInstancitate()
    {
      while (true)
      {
        if (AsyncInstantiateLock)
        {
          yield return null;
          continue;
        }

        if (!InstantiateList.Valid())
        {
          yield return null;
          continue;
        }

        // After a slow frame the loop waits one frame but does not restart, so it still goes on to
        // the checks below.
        if (Time.deltaTime > 0.333f)
        {
          yield return null;
        }

        // Only the front entry is checked, so requests that finish later in the list still wait
        // their turn.
        if (!InstantiateList[0].Key.Request.isDone)
        {
          yield return null;
          continue;
        }

        // The callback runs when the asset is ready, before the stored action instantiates or
        // caches anything.
        InstantiateList[0].Key.Callback.SafeInvoke();
        RequestList.Remove(InstantiateList[0].Key.Request);
        UnityAction action = InstantiateList[0].Value;
        InstantiateList.RemoveAt(0);

        AsyncInstantiateLock = true;
        // The lock is cleared only when Logo.Complete is false. Otherwise the action is skipped
        // and the lock stays set, so no further entries are processed.
        Auxiliary.Instance.DelayCall(delegate
        {
          if (!Logo.Complete)
          {
            action.SafeInvoke();
            AsyncInstantiateLock = false;
          }
        }, 1);
        yield return null;
      }
    }
    #endregion
  }
