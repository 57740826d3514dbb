/*
 * Data record pairing an integer Min and Max with a Text string.
 */
using System;

namespace App.Db
{
    public class SpeedTextLabel
    {
        public int Min;

        public int Max;

        public String Text;
    }
}
