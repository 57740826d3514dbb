/*
 * Unity panel that hooks two serialized buttons to caller-supplied callbacks and shows or hides
 * itself by toggling its own GameObject.
 */
using System;
using Lib.Ui.Comp;
using UnityEngine;

namespace App.Ui
{
    public class ConnectToFbPanel : MonoBehaviour
    {
        [SerializeField] private CButton playButton;
        [SerializeField] private CButton connectButton;

        /// <summary>
        /// 添加按钮事件
        /// </summary>
        /// <param name="connectAction">连接按钮事件</param>
        /// <param name="playButtonAction">游戏按钮事件</param>
        public void SetAction(Action connectAction, Action playButtonAction)
        {
            // Listeners are added, never removed, so calling SetAction again makes one click run
            // every callback registered so far.
            playButton.onClick.AddListener(() =>
            {
                // A null action fails only when the button is clicked, not here.
                playButtonAction.Invoke();
            });
            connectButton.onClick.AddListener(() =>
            {
                connectAction.Invoke();
            });
        }

        /// <summary>
        /// 显示关闭面板
        /// </summary>
        /// <param name="show">显示或者关闭</param>
        public void Show(bool show)
        {
            gameObject.SetActive(show);
        }
        
        /// <summary>
        /// 检查页面是否处于打开状态
        /// </summary>
        /// <returns>true:打开，false:关闭</returns>
        public bool IsShown()
        {
            // activeSelf reads only this object's own flag, so it can return true while an
            // inactive parent keeps the panel hidden.
            return gameObject.activeSelf;
        }
    }
}
