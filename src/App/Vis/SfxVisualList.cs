/*
 * Maps each WeaponType to a serialized list of sound-effect names. GetRandomEffect matches by the
 * enum's name, uses the first matching entry, picks one name from its list, and returns null when
 * no entry matches.
 */
using static App.Vis.PrototypeDefs;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace App.Vis
{
  public class SfxVisualList : MonoBehaviour
  {
    [Serializable]
    public class WeaponTypeSfx
    {
      public WeaponType WeaponType;
      public List<string> SfxEffects;
    }

    [SerializeField]
    public List<WeaponTypeSfx> Effects;

    public string GetRandomEffect(string weaponType)
    {
      var effectList = Effects.Find(x => x.WeaponType.ToString() == weaponType);
      if(effectList != null)
      {
        return effectList.SfxEffects.Random();
      }
      return null;
    }
  }

}
