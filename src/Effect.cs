/*
 * Caches its ParticleSystem on first use and hands its GameObject to ManaReso.Save on every frame
 * once the system is no longer playing.
 */
using UnityEngine;

public class Effect : MonoBehaviour {

    public ParticleSystem ParticleSystem_;
    public ParticleSystem ParticleSystem {
        get {
            if(ParticleSystem_==null) {
                ParticleSystem_=GetComponent<ParticleSystem>();
            }
            return ParticleSystem_;
        }
        set {
            ParticleSystem_=value;
        }
    }

    void Update() {
        if(!ParticleSystem.isPlaying) {
            ManaReso.Save(gameObject);
        }
    }
}
