/*
 * Drives a mission marker on the world map: its pog sprite, clickability, special chest icon, flag
 * animations and the player portrait shown on it. Init must run first; it picks the type-specific
 * sprite and label, subscribes RefreshPhoto to visual changes and builds the summoner portrait.
 * SetState then picks the pog and toggles the collider, which Unity needs for OnMouseUp to forward
 * Id through OnClick. OnDestroy unsubscribes RefreshPhoto unless the app is quitting.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using static App.Map.Def;
using Lib.Vis;
using App;
using App.Usr.Data;
using App.Ui;
using App.Usr;
using Map;


namespace Map {
public class BaseMission : MonoBehaviour {
	[SerializeField]
	GameObject mapIconGlow;

	public Action<string> OnClick;

	public Animator Animator;
	public GameObject FlagGo;
	public GameObject LabelGo;
	public GameObject Infinity;
	public Collider2D Collider;
	public TextMesh Label;
	public SpriteRenderer Pog;
	public SpriteRenderer Icon;
	public Canvas PortraitCanvas;
	public Transform PortraitContainer;
	public SpriteRenderer FbPortrait;

	public Sprite MainPog;
	public Sprite LockPog;
	public Sprite CampPog;
	public Sprite BossPog;
	public Sprite FinishedPog;
	public Color BossMissionColor;

	public List<Sprite> MapIcons;
	string mapIcon;

	/// <summary>
	/// Stores the last state set by SetState.
	/// </summary>
	MissionState state;	
	MissionType type;
	public enum MissionType {
		Main,
		Side
	}
	string id;
	public string Id {
		get { return id; }
		set { id = value; }
	}

	/// <summary>
	/// Pog used for Unlocked; set in Init to MainPog for main missions and to CampPog for side
	/// missions.
	/// </summary>
	Sprite mainPogSprite;

	/// <summary>
	/// Kept only as data for callers; no flag animation is triggered here.
	/// </summary>
	bool flagShown = false;

	public void Init(MissionType type) {
		this.type = type;
		if (this.type == MissionType.Main) {
			mainPogSprite = MainPog;

			Infinity.SetActive(false);
			LabelGo.SetActive(true);
		} else {
			mainPogSprite = CampPog;

			Infinity.SetActive(true);
			LabelGo.SetActive(false);
		}

		Pog.sprite = mainPogSprite;

		// Paired with the unsubscription in OnDestroy.
		Root.Instance.Session.User.Events.OnVisualChanged += RefreshPhoto;

		Root.Instance.AsyncFactory.Ui.CreateSummonerPortrait(
			PortraitContainer, 
			true, 
			Root.Instance.Session.User.Customization.BodyId, 
		    icon => {
				var layer = LayerMask.NameToLayer("Default");
				Layers.SetLayer(icon, layer);

				// Runs only after the portrait exists, because RefreshPhoto reads the container's
				// first child.
				RefreshPhoto();
			});
	}

	public virtual void SetOrder(int order) {
		if (Label != null)
			Label.text = order.ToString();
	}

	public bool IsFlagShown() {
		return flagShown;
	}

	public Vector3 GetFlagPosition() {
		return FlagGo.transform.position;
	}

	public void SetFlagPosition(Vector3 pos) {
		FlagGo.transform.position = pos;
	}

	public void SetFlagShown(bool show) {
		flagShown = show;
	}

	public void RefreshPhoto() {
		// Uses the profile photo only when a URL exists and the photo option is enabled; otherwise
		// it shows the summoner portrait.
		if (!string.IsNullOrEmpty(Root.Instance.Session.User.Customization.ProfilePhotoUrl) &&
			Root.Instance.DataSaver.GetBool(OptionsDefs.Options.UseFacebookPhoto)) {
			StartCoroutine(
				UiHelper.GetProfilePhoto(
					spr => {
						if (spr != null) {
							// Takes the sprite from Customization.ProfilePhoto rather than the
							// callback argument; the argument only gates the update.
							FbPortrait.sprite = Root.Instance.Session.User.Customization.ProfilePhoto;
							FbPortrait.enabled = true;
							PortraitCanvas.enabled = false;

							// Scales the photo to 110 units wide. For example, a 220-pixel texture
							// gets a scale of 0.5.
							var scale = 110f / FbPortrait.sprite.texture.width;
							FbPortrait.transform.localScale = new Vector3(scale, scale, 1);
						}
					},
					Root.Instance.Session.User.Customization
			)
			);
		} else {
			// If the existing portrait already matches the body id, it is refreshed in place.
			// Otherwise it is destroyed and rebuilt for the new body.
			if (PortraitContainer.GetChild(0).name.Equals(Root.Instance.Session.User.Customization.BodyId)) {
				var customIcon = PortraitContainer.GetComponentInChildren<CustomSummonerIcon>(true);
				if (customIcon != null) {
					customIcon.Refresh(Root.Instance.Session.User.Customization.BodyId, Root.Instance.Session.User.Customization.SpriteOptions);
				}
			} else {
				Destroy(PortraitContainer.GetChild(0).gameObject);
				Root.Instance.AsyncFactory.Ui.CreateSummonerPortrait(
					PortraitContainer, 
					true, 
					Root.Instance.Session.User.Customization.BodyId, 
				    icon => {
						var layer = LayerMask.NameToLayer("Default");
						Layers.SetLayer(icon, layer);
					});
			}

			PortraitCanvas.enabled = true;
			FbPortrait.enabled = false;
		}
	}

	void UpdateSpecialIcon(MissionState state) {
		// For a gold or silver chest mission, the icon is cleared once the mission is finished.
		// That sets mapIcon to null, so later calls leave the icon and the tint unchanged.
		if (mapIcon == "Goldenchest") {
			SetMapIcon(state == MissionState.Finished ? null : "Goldenchest");
			Pog.color = BossMissionColor;
		}
		if (mapIcon == "Silverchest") {
		    SetMapIcon(state == MissionState.Finished ? null : "Silverchest");
		    Pog.color = BossMissionColor;
		}
	}

    public IEnumerator PlayUnlockAnim() {
		// Only waits 0.1 seconds; no animation is triggered.
		yield return new WaitForSeconds(0.1f);
	}

	public IEnumerator PlayIntroducePopupAnim() {
        Animator.SetTrigger("popin");
        yield break;
	}

	public IEnumerator PlayFlagIdle() {
        FlagGo.GetComponent<Animator>().SetTrigger("idle");
		yield break;
	}

	public IEnumerator PlayFlagOpenAnim(bool instant) {
		if (instant) {
			// The instant path jumps to the end (normalized time 1) of the state instead of firing
			// the transition trigger.
			FlagGo.GetComponent<Animator>().Play("Idle", 0, 1);
		} else {
			FlagGo.GetComponent<Animator>().SetTrigger("open");
		}
		yield break;
	}

	public IEnumerator PlayFlagCloseAnim(bool instant) {
		if (instant) {
			FlagGo.GetComponent<Animator>().Play("Hiding", 0, 1);
		} else {
			FlagGo.GetComponent<Animator>().SetTrigger("close");
		}
		yield break;
	}

	public void SetMapIcon(string mapIcon) {
		this.mapIcon = mapIcon;

		Sprite newIconSprite = null;
		if (!string.IsNullOrEmpty(mapIcon)) {
			// Looks up sprites by the "MapIcon_" prefix. For example, "Goldenchest" resolves to
			// "MapIcon_Goldenchest". An unknown name leaves the icon empty and disabled.
			string spriteName = "MapIcon_" + mapIcon;
            newIconSprite = MapIcons.Find(x => x.name == spriteName);
        }
        Icon.sprite = newIconSprite;
		Icon.enabled = Icon.sprite != null;

		// The glow is named "Glow" so this lookup finds it later, creating at most one and
		// removing it when no icon is shown.
		Transform glow = Icon.transform.FindChild("Glow");

		if (Icon.sprite != null) {
			if (glow == null) {
				var go = Instantiate(mapIconGlow);
				go.name = "Glow";
				go.transform.SetParent(Icon.transform);
				go.transform.localPosition = Vector3.zero;

				// The offset of 20 draws the glow above the default sorting order.
				Utils.SetSortingOrderOffset(20, go);
			}
		} else {
			if (glow != null)
				Destroy(glow.gameObject);
		}
	}
		
	public void SetState(MissionState state) {
		this.state = state;

		switch (state) {
		case App.Map.Def.MissionState.Locked:
			Pog.sprite = LockPog;
			Collider.enabled = false;
			break;
		case App.Map.Def.MissionState.Unlocked:
			// Relies on Init having set mainPogSprite.
			Pog.sprite = mainPogSprite;
			Collider.enabled = true;
			break;
		case App.Map.Def.MissionState.Finished:
			Pog.sprite = FinishedPog;
			// Finished missions stay clickable only when the "repeatable_missions" experiment
			// passes. In that case the collider keeps its previous state.
			if (!Root.Instance.Experimentation.Passes("repeatable_missions")) {
				Collider.enabled = false;
			}
			break;
		}
		UpdateSpecialIcon(state);
	}

	void ShowLabel(bool show) {
		// Main missions use the order label; side missions use the Infinity marker instead.
		if (type == MissionType.Main) {
            LabelGo.SetActive(show);
        } else {
            Infinity.gameObject.SetActive(show);
        }
    }

	void OnMouseUp() {
		if (OnClick != null)
			OnClick(Id);
	}

	void OnDestroy() {
		// Skipping this during quit avoids touching the session while Root is shutting down.
		if (!Root.IsQuitting && Root.instance.Session.User.Events != null) {
			Root.instance.Session.User.Events.OnVisualChanged -= RefreshPhoto;
		}
	}
}
}
