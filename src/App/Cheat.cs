/*
 * Unity component holding a string-to-string dictionary that is created empty in Awake and is null
 * before Awake runs.
 */
namespace App
{
    using System.Collections.Generic;
    using UnityEngine;

    public class Cheat : MonoBehaviour
    {
        public Dictionary<string, string> Pairs;
        private void Awake()
        {
            this.Pairs = new Dictionary<string, string>();
        }
    }
}
