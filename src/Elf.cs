/*
 * Keeps the parent transform and Animator found at registration; Save removes that parent from the
 * flower's ElfList and saves it, so RegistImmed must have run first.
 */
using UnityEngine;

public class Elf : Regist {
    public Flower Flower;
    public Animator Animator;
    public Transform Root;

    public void Save() {
        Flower.ElfList.Remove(Root);
        ManaReso.Save(Root);
    }

    public override bool RegistImmed() {
        if(base.RegistImmed())
            return true;
        Root=transform.parent;
        Animator=GetComponent<Animator>();
        return false;
    }
}
