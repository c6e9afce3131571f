/*
 * Describes one flower and owns its UI tile: the constructor builds a FlowerItem under
 * G_RegularGrid, reads the ID and icon name from XML attributes and wires the button to plant or
 * warn. The Plant and Unlock setters push changes into the tile and into garden-wide counters,
 * while Name, Description and Icon are looked up on every read.
 */
using UnityEngine;
using System;
using System.Xml;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;

public class FlowerInfo {

    public int ID_;

    public bool Plant_;
    public bool Unlock_;

    public string Icon_;

    public bool Special;

    public Slot Slot;

    /// <summary>
    /// ID_ 3 gives "Flower3", the key for the name and description lookups.
    /// </summary>
    public string ID {
        get {
            return "Flower"+ID_;
        }
    }

    public string Name {
        get {
            return Language.GetStr("FlowerName",ID);
        }
    }

    public bool Plant {
        get {
            return Plant_;
        }
        set {
            Plant_=value;
            // Planting shows the label with its localized text and starts the particle effect;
            // unplanting only hides the label.
            if(Plant_) {

                ExtensionComponent.SetActive(Text,true);

                ManaLan.Add(Text,new LanStr("Object","FlowerItemG_Lab"));

                UIPartical.Begin();
            } else {

                ExtensionComponent.SetActive(Text,false);
            }
        }
    }

    public bool Unlock {
        get {
            return Unlock_;
        }
        set {
            Unlock_=value;
            // Each assignment of true counts again in the flower counters and adds another 0.1 to
            // SkillPlus; false only stores the flag.
            if(Unlock_) {
                Image.material=null;
                if(Special) {
                    // The first special flower unlocked tweens the regular group and shows
                    // G_Special.
                    if(ManaGarden.MyFlowerSpec==0) {
                        ExtensionAnim.TweenForVec(ManaReso.Get("G_Regular"));
                        ManaReso.SetActive("G_Special",true);
                    }
                    ManaGarden.MyFlowerSpec++;
                } else {
                    ManaGarden.MyFlowerRegu++;
                }
                ManaCenter.SkillPlus+=0.1f;
            }
        }
    }

    public Text Text;
    public Image Image;
    public Button Button;
    public UIPartical UIPartical;

    public string Description {
        get {
            return Language.GetStr("FlowerDesc",ID);
        }
    }

    public Transform FlowerItem;

    public Sprite Icon {
        get {
            return ManaReso.LoadSprite(Icon_,Folder.Scene);
        }
    }

    public FlowerInfo(XmlAttributeCollection attribute) {

        FlowerItem=ManaReso.Get(
            "FlowerItem",Folder.UI,false,
            ManaReso.Get("G_RegularGrid"),false,
            ObjType.FlowerItem,null);
        Dictionary<string,Transform> dic=new Dictionary<string,Transform>();
        // The name lookups below throw if the tile lacks Lab, Icon, FlowerItem or UIParticle
        // System.
        Auxiliary.CompileDic(FlowerItem,dic);
        Text=dic["Lab"].GetComponent<Text>();
        Image=dic["Icon"].GetComponent<Image>();
        Button=dic["FlowerItem"].GetComponent<Button>();
        UIPartical=dic["UIParticle System"].GetComponent<UIPartical>();

        // Attribute 0 must parse as an integer; attribute 3 names the icon sprite.
        ID_=int.Parse(attribute[0].Value);
        Icon_=attribute[3].Value;
        Image.sprite=Icon;
        ExtensionResize.Resize(Image,true,0.2f,0.2f);
        Button.onClick.AddListener(()=>{
            if(Unlock) {
                ManaGarden.PlantFlower(this);
            } else {
                Toast.Show(1.5f,Name+" "+Language.GetStr("Common","Unlock"));
            }
        });
    }
}
