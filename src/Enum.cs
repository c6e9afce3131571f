/*
 * Declares the enums and delegate types shared across the game, for animation, bundles, pooled
 * objects, audio, language, skills, currencies and achievements. Some members are used by their
 * names as text. Bundle turns each Folder name into a lower-case bundle file name, and Language
 * uses the Lan name to pick a column in the language table. Renaming such a member therefore
 * changes what gets loaded.
 */
using UnityEngine;

/// <summary>
/// 动画曲线
/// </summary>
public enum Curve { Linear, EaseOutQuad }

/// <summary>
/// 动画事件
/// </summary>
public enum EventType { ForwardStart, ForwardFinish, BackwardStart, BackwardFinish }

/// <summary>
/// 缩放阶段
/// </summary>
public enum ZoomPhase { Forward, Stay, Bacward }

/// <summary>
/// 资源包
/// </summary>
public enum Folder { UI, Scene, Config, Effect, Discard, Audio, Atlas }

/// <summary>
/// 对象池类型 (名称即资源名)
/// </summary>
public enum ObjType {
    /// <summary>
    /// Member order fixes the underlying values, with Null as 0 and each later member one higher,
    /// so inserting a member shifts every value after it.
    /// </summary>
    Null, Star, DropGold, DropDiamond, Flower, FlowerItem, InfoItem, HudText, SkillItem, AchieveItem, SignItem, Firework, LightwallUI, Page, Garden,
    Canvas, MainCamera, EventSystem, GroupA, GroupB, GroupC, GroupD, Music, PlayerPink, PlayerBlond, PlayerBrown,
    BeeYellow, BeePurple, BeeBlue, BeeRed, BeeWhite, ButterflyYellow, ButterflyPurple, ButterflyBlue, ButterflyRed, ButterflyWhite,
}

/// <summary>
/// 音效
/// </summary>
public enum Clip { BtnClip, SkillClip, ErrorClip, DropClip, CloseClip, FlowerClip, BubbleClip, CurrentClip, MiniEndClip }

/// <summary>
/// 语言
/// </summary>
public enum Lan { English, ChineseSimplified, ChineseTraditional }

/// <summary>
/// 单位
/// </summary>
public enum Unit { Second }

/// <summary>
/// ScrollRect 定位
/// </summary>
public enum LocatePos { Up, Down, Middle, Left, Right, Center }

/// <summary>
/// 商店分页 (Elf 为默认)
/// </summary>
public enum SkillTab { Elf, Garden, Magic, Store, Null }

public enum SkillType { Skill, BigSkill, Pack, Ability }

public enum SkillStatus { Lock, UnLock, Buy, Use, Cool, Upgrade }

/// <summary>
/// 货币
/// </summary>
public enum Current { Free, Coin, Diamond, Cash, Other, AD }

/// <summary>
/// 小游戏操作
/// </summary>
public enum OpType { Null, Rip, Water, Fertilize }

public enum Direction { Null, Left, Right }

/// <summary>
/// 成就类型 (achieve_config 类型码 1-12 的顺序)
/// </summary>
public enum AchieveType { GardenLevel, CurrentCoin, TotalCoin, ElfLevel, FlowerAmt, TotalPerson, SkillAmt, AdAmt, SignAmt, ShareAmt, MiniGameAmt, FlowerCoin }

public enum EnumerCommon { C_Achieve }

/// <summary>
/// The three curve delegates share one parameter shape (timer, duration, start, delta) and differ
/// only in the value type: float, Color or Vector3.
/// </summary>
public delegate float CurveFunctionF(float timer, float duration, float start, float delta);
public delegate Color CurveFunctionC(float timer, float duration, Color start, Color delta);
public delegate Vector3 CurveFunctionV(float timer, float duration, Vector3 start, Vector3 delta);
/// <summary>
/// The shake delegates add an int repeat count and take a strength where the curve delegates take a
/// delta.
/// </summary>
public delegate float ShakeFunctionF(float timer, float duration, int repeat, float start, float strength);
public delegate Color ShakeFunctionC(float timer, float duration, int repeat, Color start, Color strength);
public delegate Vector3 ShakeFunctionV(float timer, float duration, int repeat, Vector3 start, Vector3 strength);
public delegate float TimerFunction(float value, float duration, float start, float delta);
