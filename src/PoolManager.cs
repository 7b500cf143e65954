/*
 * Recycles health sliders, hit effects and combat texts by keeping one list per kind and handing
 * out the first inactive entry. A new instance is created and stored only when every entry is in
 * use. An entry counts as free while it is inactive in the hierarchy, so callers return objects
 * simply by deactivating them. SendHitEffect combines two of the pools to place a jittered hit
 * effect and, optionally, a damage number above a position.
 */
using System.Collections.Generic;
using UnityEngine;

public class PoolManager : MonoBehaviour
{
    List<HealthSlider>healthSliderPool = new List<HealthSlider>();
    public HealthSlider healthSliderPrefab;
    public Transform canvas;

    List<GameObject>hitEffectPool = new List<GameObject>();
    public GameObject hitEffect;

    List<GameObject>combatTextPool = new List<GameObject>();
    public GameObject combatText;
     public Sprite[] sliderSprites;
    public HealthSlider GetPooledHealthSlider(int n)
    {
      

         // The returned slider is not activated here, so until the caller activates it, the next
         // request returns the same one. Its sprite is reset from sliderSprites[n] on every reuse.
         for (int i = 0; i < healthSliderPool.Count; i++)
         {
             if(!healthSliderPool[i].gameObject.activeInHierarchy)
             {
                 healthSliderPool[i].slider.sprite = sliderSprites[n];
                 return healthSliderPool[i];
             }
         }
         //IF NO INACTIVE ONE IN LIST,ADD A NEW ONE
         HealthSlider hs = Instantiate(healthSliderPrefab);
         hs.transform.SetParent(canvas,false);
         healthSliderPool.Add(hs);
         hs.slider.sprite = sliderSprites[n];
         return hs;
    }
    public void SendHitEffect(Vector3 pos,float height,bool sendDamage,float amount)
    {
        GameObject effect = GetPooledHitEffect();
        // The offset is random within 0.3 horizontally and at 70 to 90 percent of height
        // vertically. With height 2, the effect appears 1.4 to 1.8 above pos.
        effect.transform.position = pos +  new Vector3(Random.Range(-.3f,.3f),height * Random.Range(.7f,.9f),Random.Range(-.3f,.3f));
        effect.SetActive(true);
        if(sendDamage)
        {
            GameObject g = GetPooledCombatText();
            g.transform.position = pos + new Vector3(0,height,0);
            g.GetComponentInChildren<UnityEngine.UI.Text>().text = amount.ToString();
            g.SetActive(true);
        }
    }
    GameObject GetPooledHitEffect()
    {
         for (int i = 0; i <hitEffectPool.Count; i++)
         {
             if(!hitEffectPool[i].activeInHierarchy)
             {
                 
                 return hitEffectPool[i];
             }
         }
         //IF NO INACTIVE ONE IN LIST,ADD A NEW ONE
         GameObject g = Instantiate(hitEffect);
       
         hitEffectPool.Add(g);
         
         return g;
    }
    public GameObject GetPooledCombatText()
    {
         for (int i = 0; i < combatTextPool.Count; i++)
         {
             if(!combatTextPool[i].activeInHierarchy)
             {
                 
                 return combatTextPool[i];
             }
         }
         //IF NO INACTIVE ONE IN LIST,ADD A NEW ONE
         GameObject g = Instantiate(combatText);
         g.transform.SetParent(canvas,false);
         combatTextPool.Add(g);
         
         return g;
    }
}
