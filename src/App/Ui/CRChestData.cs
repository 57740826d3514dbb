namespace App.Ui
{
    public class CRChestData
    {
        public int CoinsMinCount;
        public int CoinsMaxCount;
        public int GemsMinCount;
        public int GemsMaxCount;

        public int HintCommon;
        public int HintRare;
        public int HintEpic;
        public int HintLegendary;

        //Time to open the chest without using gems.
        public int OpeningDuration;
    }
}
