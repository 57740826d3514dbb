/*
 * Manages a form of up to five email rows. Each finished edit or row removal checks every
 * non-empty row again, marks bad ones, and enables the send button only when all of them pass.
 * When they pass, the non-empty addresses are copied into emails. A finished edit also appends a
 * new row if there are fewer than five rows and the last one has text. Rows receive
 * ever-increasing indexes, so only the first row lacks a remove button.
 */
using System;
using Lib.Ui;
using App.Net;
using UnityEngine;
using Lib.Ui.Comp;
using System.Collections.Generic;

namespace App.Ui
{

    public class EmailInviteController : Lib.Ui.WindowController
    {
		[SerializeField]
		private GameObject inputFieldRes;
        private EmailInviteView mailView;
        private List<EmailInputFieldController> mailInputs;
        private List<string> emails;
        private int inputFieldIndex;

        protected override void Awake()
        {
            base.Awake();
            mailView = View as EmailInviteView;
            mailInputs = new List<EmailInputFieldController>();
            // The capacity of 5 matches the row limit checked in OnEndEdit.
            emails = new List<string>(5);
            inputFieldIndex = 0;
        }


        public override void Init(object param)
        {
            // Init creates the first row, with index 0, and the send button starts disabled.
            CreateInputField();

            mailView.BtnSendInvite.onClick.AddListener(() => {
                    SendInvitation();
            });

            mailView.ActivateSendBtn(false);

            mailView.BtnBack.BackKeyClick = true;
            mailView.BtnBack.InjectUiContext(Context);
            mailView.BtnBack.onClick.AddListener(() =>
                {
                    Context.WindowManager.CloseWindow(Name);
                });
        }

        void SendInvitation()
        {
            emails.ForEach((email) => {
            });
        }

        private void SaveAddresses()
        {
            emails.Clear();
            for(int i = 0; i < mailInputs.Count; i++)
            {     
                if(!string.IsNullOrEmpty(mailInputs[i].View.InputEmail.text))
                {
                    emails.Add(mailInputs[i].View.InputEmail.text);  
                }
            }
        }

        private void OnEndEdit(EmailInputFieldController inputCntr)
        {  
			if(VerifyAllAddresses())
			{
                SaveAddresses();

                // A row is appended only when the last row has text and fewer than five rows
                // exist. For example, one filled row gains an empty second row, while a filled row
                // followed by an empty one gains nothing.
                if(mailInputs.Count < 5 && !string.IsNullOrEmpty(mailInputs[mailInputs.Count-1].View.InputEmail.text))
				{
					CreateInputField();
				}
            }
        }

        private void CreateInputField( )
        {
            GameObject item = Instantiate(inputFieldRes);
            item.name = "InputFieldEmail" + inputFieldIndex;
            EmailInputFieldController cntr = item.GetComponent<EmailInputFieldController>();
            cntr.InjectUiContext(Context);
            // inputFieldIndex only grows, so removing a row never reuses an index, and every later
            // row keeps its remove button.
            cntr.Init(inputFieldIndex);
            cntr.View.BtnRemove.onClick.AddListener(() => {
                    RemoveInputField(cntr);
            });

            // Each lambda captures its own cntr, so every row reports itself to OnEndEdit and
            // RemoveInputField.
            cntr.View.InputEmail.onEndEdit.AddListener((x) => OnEndEdit(cntr));
            mailInputs.Add(cntr);
            mailView.AddMailInput(item);

            inputFieldIndex++;
        }

        private void RemoveInputField(EmailInputFieldController inputCntr)
        {
            // The row leaves the list before validation, so it is neither checked nor saved.
            mailInputs.Remove(inputCntr);
            Destroy(inputCntr.gameObject);

            if(VerifyAllAddresses())
			{
				SaveAddresses();
			}
        }

        private bool VerifyAllAddresses()
        {
            bool valid = true;
            for(int i = 0; i < mailInputs.Count; i++)
            {     
                // Empty rows are skipped unless the form has a single row. One empty row therefore
                // disables send, while an empty row after a valid one does not.
                if(!string.IsNullOrEmpty(mailInputs[i].View.InputEmail.text))
				{
					bool validAddress = VerifyEmailAddress(mailInputs[i].View.InputEmail.text);
					// Each pass clears the warning on valid rows and sets it on invalid ones.
					mailInputs[i].ShowWarningLbl(!validAddress, "Wrong email format!");
					if(!validAddress)
					{
						valid = false;
					}
				} else {
					if (mailInputs.Count == 1)
					{
						valid = false;
					}
				}
            }
            mailView.ActivateSendBtn(valid);
			return valid;
        }

        private bool VerifyEmailAddress(string address)
        {

            string[] splAddress = address.Split('@');

            if(splAddress[0].Length == 0)
            {
                return false;
            }

            if(splAddress.Length == 2)
            {
                var splServer = splAddress[1].Split('.');
                
                if(splServer[0].Length == 0)
                {
                    return false;
                }
                
                if(splServer.Length >= 2)
                {
                    if(splServer[splServer.Length-1].Length == 0)
                    {
                        return false;
                    }
                    return true;
                }
                else
                {
                    return false;
                }
            } else {
                return false;
            }
        }
    }
}
