/*
 * Rain environment effect made of two particle systems. Update keeps the effect at the battle
 * camera's x position. Run applies the settings for the chosen rain type and plays both systems,
 * and Stop halts them and reports that the effect stopped at once. IsRunning reflects the last Run
 * or Stop call.
 */
using System.Collections.Generic;
using UnityEngine;

namespace App.Vis
{
    public class RainEnvEffect : EnvEffect
    {
        public class RainProperty
        {
            public float ChangeDirectionInterval;
            public float MaxDirection;
            public int Rate;
        }

        public enum RainType
        {
            Light,
            Normal,
            Strong
        }


        bool isRunning;

        [SerializeField]
        ParticleSystem rainPS;

        [SerializeField]
        ParticleSystem dropPS;

        [SerializeField]
        BattleEnv battleEnv;

        [SerializeField]
        float maxDirection;

        [SerializeField]
        RainType rainType;

        Dictionary<RainType, RainProperty> RainTypes;

        /// <summary>
        /// Each instance builds its own table of the three rain types, so every RainType value has
        /// an entry for Run to look up.
        /// </summary>
        public RainEnvEffect()
        {
            Id = "RainEnvEffect";
            RainTypes = new Dictionary<RainType, RainProperty>(3);
            RainTypes.Add(RainType.Light, new RainProperty
                          {
                ChangeDirectionInterval = 10f,
                MaxDirection = 3f,
                Rate = 50
            });

            RainTypes.Add(RainType.Normal, new RainProperty
                          {
                ChangeDirectionInterval = 20f,
                MaxDirection = 8f,
                Rate = 120
            });

            RainTypes.Add(RainType.Strong, new RainProperty
                          {
                ChangeDirectionInterval = 5f,
                MaxDirection = 12f,
                Rate = 200
            });
        }

        public override void Update()
        {
            Vector3 pos = transform.position;
            // Only x follows the camera; y and z stay where they are.
            pos.x = battleEnv.BattleCamera.Position.x;
            transform.position = pos;
        }

        public override bool IsRunning()
        {
            return isRunning;
        }

        public override void Run()
        {
            isRunning = true;
            ApplyRainProperty(RainTypes[rainType]);            
            rainPS.Play();
            dropPS.Play();
        }

        public override bool Stop()
        {
            isRunning = false;
            rainPS.Stop();
            dropPS.Stop();
            return true;
        }

        void ApplyRainProperty(RainProperty property)
        {
            rainPS.emissionRate = property.Rate;
            // Integer division gives the drop system a quarter of the rain rate, rounded down. For
            // example, 50 gives 12.
            dropPS.emissionRate = property.Rate / 4;                        
            // startRotation takes radians, so the degree value is converted. Normal gives -8
            // degrees, about -0.14 radians.
            rainPS.startRotation =  - property.MaxDirection * Mathf.Deg2Rad;

            // Only particles alive at this moment get the horizontal velocity, for example 8 for
            // Normal; particles emitted later are not changed here.
            ParticleSystem.Particle[] particleList = new ParticleSystem.Particle[rainPS.particleCount];
            int aliveCount = rainPS.GetParticles(particleList);
            for(int i = 0; i < aliveCount; ++i)
            {
                particleList[i].velocity = new Vector3(property.MaxDirection, 0);
            }
            rainPS.SetParticles(particleList, aliveCount);
        }
    }
}
