/*
 * Small AI helpers: a packing of two byte-sized ints into one float, and commands with a scheduled
 * time that a runner executes once it arrives, with PressButton pressing its button only if
 * available then.
 */
using UnityEngine;

namespace App.Battle.AISM
{
    public class PackedValue
    {
        public int Value1;
        public int Value2;

        public static PackedValue Unpack(float value)
        {
            // Reverses Pack by splitting the low 16 bits: Pack(3, 7) gives 775, and Unpack(775)
            // returns 3 and 7.
            return new PackedValue {Value1 = ((int)value & 0xFF00) >> 8, Value2 = (int)value & 0x00FF};
        }

        /*
         * keep in the range of 0-255 per value!
         */ 
        public static float Pack(PackedValue value)
        {
            return Pack(value.Value1, value.Value2);
        }
        /*
         * keep in the range of 0-255 per value!
         */
        public static float Pack(int value1, int value2)
        {
            return (value1 << 8) + value2;
        }
    }
    
    // supporting structures for AI
    public abstract class BaseAICommand
    {
        public int ScheduledTime { get; protected set; }

        public abstract void Execute();
    }
    public class PressButton : BaseAICommand
    {
        // simple press regardless of target
        readonly IBattleUiButtonModel button;

        public PressButton(IBattleUiButtonModel button, int time)
        {
            this.button = button;
            ScheduledTime = time;
        }
        
        public override void Execute()
        {
            // An unavailable button is simply not pressed; the command is not retried.
            if (button.Available)
            {
                button.InternalUse();
            }
        }
    }
}
