/*
 * Polls the screen size every 0.3 seconds in a coroutine and stores it when it changes. OnDestroy
 * ends the polling loop.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class resize : MonoBehaviour {
int lastWidth;
int lastHeight;
bool stay = true;
  void Start () {
    StartCoroutine(check_for_resize());
 
  }

  IEnumerator check_for_resize(){//Check for resize ! :)

    lastWidth = Screen.width;
    lastHeight = Screen.height;

    while(stay)
    {
      if(lastWidth != Screen.width || lastHeight != Screen.height)
      {
        lastWidth = Screen.width;
        lastHeight = Screen.height;
      }

      //interval between resize checks
      yield return new WaitForSeconds(0.3f);
    }
  }
  void OnDestroy()
  {
      // The loop exits at its next wake-up after this.
      stay = false;
  }
}
