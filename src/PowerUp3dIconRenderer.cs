/*
 * Shows the 3D model of one power-up under this object, chosen by type. The first call of
 * onetimeinit, from Start or from showpowerupgfx, creates every profile's model hidden half a unit
 * up, scales HARDBOOT to 1.2 and caches the Animator. showpowerupgfx then activates only the
 * models of the given type and turns the hover-and-rotate animation off for SHIELD and
 * STONEBREAKER.
 */
using System.Collections.Generic;
using UnityEngine;

public class PowerUp3dIconRenderer : MonoBehaviour
{
    public PowerUpProfiles profiles;
    List<Powerupgraphics> gfxlist;

    private float rotaionspeed = 100;
    private float hoverspeed = 2.7f;
    private bool isinitialized;
    private bool willanimate;
    private Animator animator;

    void Start()
    {

       onetimeinit();

        
    }


    public void onetimeinit(){
        if(!isinitialized){

             gfxlist = new List<Powerupgraphics>();

            foreach(PowerProfile p in profiles.powerUpList){
                GameObject model = GameObject.Instantiate(p.model3d,transform);
                model.transform.localPosition = 0.5f*Vector3.up;
                if(p.type==PowerUpType.HARDBOOT){
                    model.transform.localScale = 1.2f*Vector3.one;
                }
                gfxlist.Add(new Powerupgraphics(model,p.type));
                model.SetActive(false);
            }

            animator = GetComponent<Animator>();

            isinitialized = true;
        }
    }

    public void showpowerupgfx(PowerUpType t){

        // This lets showpowerupgfx be called before Start, because the models and the Animator
        // must exist first.
        if(!isinitialized){
            onetimeinit();
        }

        if(t==PowerUpType.SHIELD || t==PowerUpType.STONEBREAKER){
            animator.SetBool("hoverAndRaotate",false);
        }
        else{
            animator.SetBool("hoverAndRaotate",true);
        }

        foreach(Powerupgraphics p in gfxlist){
            if(p.type==t){
                p.gfx.SetActive(true);
            }
            else{
                p.gfx.SetActive(false);
            }
        }
    }

    void Update()
    {
        
    }
}

/// <summary>
/// Pairs an instantiated model with its power-up type so showpowerupgfx can match it.
/// </summary>
public class Powerupgraphics{
    public GameObject gfx;
    public PowerUpType type;

    public Powerupgraphics(GameObject g,PowerUpType p){
        gfx = g;
        type = p;
    }
}
