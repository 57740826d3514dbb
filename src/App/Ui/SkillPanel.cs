/*
 * Holds the images for one defensive and one offensive skill icon.
 */
using UnityEngine;
using UnityEngine.UI;

namespace App.Ui
{
    public class SkillPanel : MonoBehaviour
    {
        public Image DefensiceSkill;
        public Image OfffensiveSkill;
    }
}
