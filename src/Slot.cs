/*
 * Garden slot that a flower is planted into. Plant links FlowerInfo and slot both ways, disables
 * the collider, spawns the flower through ManaReso.GetFlower and records the slot in
 * ManaGarden.PlantList. Retrieve reverses the list entry, the collider and the planted flag, and
 * asks the flower to retrieve itself.
 */
using UnityEngine;

public class Slot : Regist
{
    public bool
        Lock_,
        Available_;
    public int Index;

    public Flower Flower;
    public TextMesh TextMesh;
    public FlowerInfo FlowerInfo;
    public GameObject Icon;
    public BoxCollider2D Collider;
    public int ID
    {
        get
        {
            return FlowerInfo.ID_;
        }
    }
    public bool Lock
    {
        get
        {
            return Lock_;
        }
        set
        {
            // Locked hides the sign icon; unlocked shows it.
            Lock_ = value;
            if (Lock_)
            {
                Icon.SetActive(false);
            }
            else
            {
                Icon.SetActive(true);
            }
        }
    }
    public bool Available
    {
        get
        {
            return Available_;
        }
        set
        {
            // True is refused while Flower is assigned; false is always stored.
            if (value)
            {
                if (Flower != null)
                {
                    return;
                }
                Available_ = value;
            }
            else
            {
                Available_ = value;
            }
        }
    }
    public override bool RegistImmed()
    {
        // When the base returns true, the setup below is skipped.
        if (base.RegistImmed())
        {
            return true;
        }
        enabled = true;
        Icon = transform.GetChild(0).gameObject;
        Collider = GetComponent<BoxCollider2D>();
        TextMesh = transform.GetChild(0).GetChild(0).GetComponent<TextMesh>();
        ManaLan.Add(TextMesh, new LanStr("Object", "SlotSign"));
        return false;
    }
    public void Plant(FlowerInfo flowerInfo, bool anim)
    {
        FlowerInfo = flowerInfo;
        Collider.enabled = false;
        Available = false;
        FlowerInfo.Slot = this;
        FlowerInfo.Plant = true;
        Flower = ManaReso.GetFlower(flowerInfo, this, true);
        if (anim)
        {
            Flower.PlayParticle();
        }
        ManaGarden.PlantList.Add(this);
    }
    public void Retrieve()
    {
        Collider.enabled = true;
        // Sets the backing field because Flower is still assigned and the Available setter would
        // refuse true.
        Available_ = true;
        FlowerInfo.Plant = false;
        ManaGarden.PlantList.Remove(this);
        Flower.Retrieve();
    }
}
