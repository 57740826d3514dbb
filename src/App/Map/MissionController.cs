/*
 * Holds one map marker's mission data and passes it to the MissionView on the same GameObject,
 * which does all the drawing. One Init overload sets up an arena marker from a bare state and the
 * other a regular mission from its progress record and database entry. Selection changes and
 * animations are passed on to the view, and mouse clicks are reported through ClickAction.
 */
using UnityEngine;
using System.Collections;
using static App.Map.Def;
using App.Db;
using System;

namespace App.Map{
public class MissionController : Core.MonoBehaviourGod {

    /// <summary>
    /// Invoked on mouse up with this controller and false, unless the pointer is over a UI object.
    /// </summary>
    public Action<MissionController, bool> ClickAction;

    [SerializeField]public FriendPhoto FriendPhoto;
    [SerializeField]public StarController StarController;


    [NonSerialized]public MissionView view;

    public bool Selected { get { return selected; } }
    public string Id { get; set; }
    public MissionParam Param { get; private set; }
    public Mission Mission { get; private set; }

    /// <summary>
    /// Falls back to GetComponent while the field is still null, so Init and SetNumber can reach
    /// the view even if the field was never filled.
    /// </summary>
    MissionView View { get { if (view == null) view = GetComponent<MissionView>(); return view; } }

    bool selected;

    protected override void Awake() {
        view = GetComponent<MissionView>();
    }

    /// <summary>
    /// With flagOnly only the flag changes. Otherwise initial selects the view's fuller selection
    /// (animation trigger and particles) over the lighter runtime one.
    /// </summary>
    public void SetSelection(bool selected, bool initial, bool flagOnly) {
        this.selected = selected;
        if (!flagOnly) {
            if (initial) view.SetInitalSelection(selected);
            else view.SetRuntimeSelection(selected);
        }
    }

    /// <summary>
    /// The three animation coroutines only set a trigger and finish in the same frame; they do not
    /// wait for the animation to end.
    /// </summary>
    public IEnumerator PlayUnlockAnimCoroutine() {
        view.PlayUnlock();
        yield break;
    }

    public IEnumerator PlayDeconstructAnimCoroutine() {
        view.PlayDeconstruct();
        yield break;
    }

    public IEnumerator PlayConstructAnimCoroutine() {
        view.PlayConstruct();
        yield break;
    }


    /// <summary>
    /// Arena is set before View.Set, so SetState already applies the arena color and scale. The
    /// number label is hidden because an arena marker has no mission number.
    /// </summary>
    public void Init(MissionState state) {
        Param = new MissionParam();
        Param.Path = MissionPath.Main;
        Param.State = state;
        Mission = null;
		View.Arena = true;
        View.Set(Param);

        View.NumberTm.gameObject.SetActive(false);
    }

    public void Init(MissionParam param, Mission mission) {
        Param = param;
        Mission = mission;
        View.Set(Param);
    }

    public void SetNumber(int number) {
        View.SetNumber(number);
    }

    /// <summary>
    /// Clicks that land on UI over the map are ignored.
    /// </summary>
    public void OnMouseUp(){
		if(Lib.Vis.Utils.IsPointerOverUIObject())
			return;
		if(ClickAction != null)
			ClickAction.Invoke(this, false);
    }
}
}
