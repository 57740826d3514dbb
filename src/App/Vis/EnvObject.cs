/*
 * Moves grouped scene objects horizontally at a speed set per layer, for parallax-style shifting.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Core;

namespace App.Vis
{
    public class EnvObject : MonoBehaviourGod
    {
        [Serializable]
        public class Layer
        {
            public string Name;
            public List<Transform> Objects;
            public float Speed;
        }

        public List<Layer> Layers;

        public void Shift(float distance)
        {
            for (int i = 0; i < Layers.Count; ++i)
            {
                for (int j = 0; j < Layers[i].Objects.Count; ++j)
                {
                    Vector3 pos = Layers[i].Objects[j].position;
                    // Each object moves in world space by distance times its layer Speed. For
                    // example, distance 10 with Speed 0.5 moves it by 5.
                    pos.x += distance * Layers[i].Speed;
                    Layers[i].Objects[j].position = pos;
                }
            }
        } 
    }
}
