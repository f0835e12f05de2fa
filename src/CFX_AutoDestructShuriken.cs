/*
 * While enabled, checks every half second whether the particle system or any child system is still
 * alive. Once none is, it either deactivates the object tree or destroys the object, then stops
 * checking.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class CFX_AutoDestructShuriken : MonoBehaviour
{
  //script to automatically destruct particle systems when they're over

  public bool OnlyDeactivate;

  void Start()
  {
  }

  void OnEnable()
  {
    // Started on each enable, so a deactivated effect resumes checking when it is turned back on.
    StartCoroutine("CheckIfAlive");
  }

  IEnumerator CheckIfAlive()
  {
    while (true)
    {
      yield return new WaitForSeconds(0.5f);
      if (!particleSystem.IsAlive(true))
      {
        if (OnlyDeactivate)
        { gameObject.SetActiveRecursively(false); }
        else
        { GameObject.Destroy(gameObject); }
        break;
      }
    }
  }
}
