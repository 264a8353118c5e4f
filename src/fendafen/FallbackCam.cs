/*
 * Keeps this object active only until a main camera exists, then deactivates it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace fendafen{
public class FallbackCam : MonoBehaviour{
    IEnumerator Start(){
      yield return new WaitUntil(() => Camera.main != null);
      gameObject.SetActive(false);
    }
  }
}
