/*
 * Quest slot that keeps its quest id, a claim state, a progress counter and a chest image.
 * SetState switches between a finished mark and a claim label, and SetProgress writes the counter
 * text and stores the numbers exposed by FromCounter and ToCounter.
 */
using UnityEngine;
using UnityEngine.UI;

using Lib.Ui.Comp;
using App.Db;
using Lib.Ui;

namespace App.Ui
{
    public class ArenaQuestItem : MonoBehaviour
    {
        #region Public fields
        [Space()]
        public Text ClaimTxt;
        public Text FightsCounterTxt;
        public CButton ActionBtn;
		public Image ChestImg;
		public Image FinishedImg;
		
		
		private int fromCounter;
		private int toCounter;
		private QuestState questState;
		private string questType;
		
		public QuestState State { get { return questState; } }
		public string Type { get { return questType; } }
		
		public string QuestId { get; set; }
		public int FromCounter { get { return fromCounter; } }
		public int ToCounter { get { return toCounter; } }

        #endregion

        #region Public methods
        public enum QuestState
        {
            Claimed = 0,
            ForClaim = 1,
            Running = 2
        }
        public void SetState(QuestState state)
        {
            questState = state;
            // Both indicators are reset first, so Running shows neither of them.
            ClaimTxt.enabled = false;
            FinishedImg.enabled = false;
            switch (state)
            {
                case QuestState.Claimed:
                    FinishedImg.enabled = true;
                    break;
                case QuestState.ForClaim:
                    ClaimTxt.enabled = true;
                    break;
            }
        }

        public void SetChestImage(Sprite sprite)
        {
            ChestImg.sprite = sprite;
        }

        /// <summary>
        /// Stores the type. Known types map to the STR_COMMON, STR_RARE and STR_EPIC texts, and any
        /// other type maps to an empty string.
        /// </summary>
        public void SetQuestType(string type)
        {
            questType = type;
            string questTypeName = string.Empty;
            if (type == "Easy") questTypeName = Root.Instance.Text.GetText("STR_COMMON");
            else if (type == "Normal") questTypeName = Root.Instance.Text.GetText("STR_RARE");
            else if (type == "Hard") questTypeName = Root.Instance.Text.GetText("STR_EPIC");
        }

        public void SetProgress(string message, int from, int to)
        {
            // For the message "Fights" with 3 and 10, the text reads "Fights 3/10".
            FightsCounterTxt.text = message + " " + from.ToString() + "/" + to.ToString();
			fromCounter = from;
			toCounter = to;
        }
        #endregion
    }
}
