/*
 * Creates the player character shown in the scene and keeps a static reference to it. Instantiate
 * loads the DragonBones data once per process, then either spawns the saved character type through
 * GetPlayer or, at tutorial A step 1, places all three types side by side for selection with blond
 * preselected. GetPlayer spawns by type name, attaches and builds a Player component when the
 * spawned object has none, and registers the transform in ManaReso.TraDic. Reload swaps the
 * current character by removing that registration, saving the old Player, spawning again and
 * rebinding the mini game HUD target.
 */
using UnityEngine;
using DragonBones;

public class ManaPlayer : Regist
{
    /// <summary>
    /// Static, so the skeleton and atlas data are loaded only once even if Instantiate runs again.
    /// </summary>
    public static bool Complete;
    public static Transform SeleTra;
    public static Player Player;
    public static Transform PlayerPink;
    public static Transform PlayerBlond;
    public static Transform PlayerBrown;
    /// <summary>
    /// Set in RegistValueA; Reload calls GetPlayer through it, so that must have run first.
    /// </summary>
    public static ManaPlayer Instance;

    //Operate
    public static void Reload()
    {
        // Removing the key first lets GetPlayer register the new transform, since Dictionary.Add
        // throws on a duplicate key.
        ManaReso.TraDic.Remove("Player");
        ManaReso.Save<Player>(Player);
        Instance.GetPlayer();
        // The mini game entry HUD follows the new character's EnterGameTra child.
        ManaReso.Get<HudTarget>("C_MiniGame", true).PosTra = Player.ChildDic["EnterGameTra"];
    }

    //OverComponent
    public override void Instantiate()
    {
        if (!Complete)
        {
            UnityFactory.factory.LoadDragonBonesData(ManaReso.Load<TextAsset>("stand_ske", Folder.Config));
            UnityFactory.factory.LoadDragonBonesData(ManaReso.Load<TextAsset>("Closet_ske", Folder.Config));
            UnityFactory.factory.LoadTextureAtlasData(ManaReso.Load<TextAsset>("stand_tex", Folder.Config), "stand_texture");
            UnityFactory.factory.LoadTextureAtlasData(ManaReso.Load<TextAsset>("Closet_tex", Folder.Config), "Closet_texture");
            Complete = true;
        }
        // Outside tutorial A step 1, the saved character is spawned and the selection setup below
        // is skipped.
        if (!ManaTutorial.TutorialA || ManaTutorial.TutorialIndexA!=1)
        {
            SelePlayer = ManaData.GetPlayerString("Player");
            GetPlayer();
            return;
        }
        PlayerPink = ManaReso.Get("Player", Folder.Scene, false, ManaReso.Get("PlayerPos3", true), false, ObjType.PlayerPink);
        PlayerBlond = ManaReso.Get("Player", Folder.Scene, false, ManaReso.Get("PlayerPos2", true), false, ObjType.PlayerBlond);
        PlayerBrown = ManaReso.Get("Player", Folder.Scene, false, ManaReso.Get("PlayerPos1", true), false, ObjType.PlayerBrown);
        // A spawned object may already have a Player component; it is built only when missing.
        if (PlayerPink.GetComponent<Player>() == null)
        {
            Player player = PlayerPink.AddScript<Player>();
            player.BuildPink();
        }
        if (PlayerBlond.GetComponent<Player>() == null)
        {
            Player player = PlayerBlond.AddScript<Player>();
            player.BuildBlond();
        }
        if (PlayerBrown.GetComponent<Player>() == null)
        {
            Player player = PlayerBrown.AddScript<Player>();
            player.BuildBrown();
        }
        // The three selection characters are shown at 0.8 scale, larger than the 0.5 used in play.
        PlayerPink.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        PlayerBlond.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        PlayerBrown.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        SelePlayer = "PlayerBlond";
        SeleTra = PlayerBlond;
    }
    public override void RegistValueA()
    {
        Instance = this;
    }

    /// <summary>
    /// Selected type name; it defaults to blond, matching the tutorial preselection.
    /// </summary>
    public static string SelePlayer = "PlayerBlond";
    //ENTITY
    public void GetPlayer(string type = null)
    {
        // With no argument the saved "Player" string is used; the string must parse to an ObjType
        // value.
        string type_;
        if (type == null)
        {
            type_ = ManaData.GetPlayerString("Player");
        }
        else
        {
            type_ = type;
        }
        Transform playerTra = ManaReso.Get("Player", Folder.Scene, false, this.transform, ManaReso.Get("PlayerPosTra", true).position, type_.ToEnum<ObjType>());
        Player = playerTra.GetComponent<Player>();
        // Only a newly added Player is built; a type name other than the three listed leaves it
        // unbuilt.
        if (Player==null)
        {
            Player = playerTra.AddScript<Player>();
            if (type_== "PlayerPink")
            {
                Player.BuildPink();
            }
            else if (type_ == "PlayerBlond")
            {
                Player.BuildBlond();
            }
            else if (type_ == "PlayerBrown")
            {
                Player.BuildBrown();
            }
        }
        // Colliders are enabled on every spawn, reused or new.
        Player.SetAllCollider(true);
        playerTra.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        // The transform is registered under its own name, which Reload later removes as "Player".
        ManaReso.TraDic.Add(playerTra.name, playerTra);
    }
}
