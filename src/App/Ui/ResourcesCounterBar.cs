/*
 * Shows a number with digit spacing and activates only the image whose GameObject name equals
 * resourceType, for example "gem".
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace App.Ui {
    
    public class ResourcesCounterBar : MonoBehaviour {
        
        [SerializeField]
        private List<GameObject> resImages;
        [SerializeField]
        private TextMeshProUGUI counter;
        
        public void SetValues(int count,string resourceType)
        {
            counter.text = TextUtils.GetNumberWithSpacing(count);
            resImages.ForEach(x => x.gameObject.SetActive(x.name == resourceType));
        }
    }
}
