/*
 * Shows a text or sprite that rises and fades above a unit. Fade anchors it at the unit's icon
 * point and starts two curve animations. Each frame, Update moves it up by the position curve's
 * value and applies the alpha curve. The object destroys itself when the position curve ends.
 */
using Core;
using Lib;
using Lib.Vis;
using UnityEngine;
using App.Battle.Components;

namespace App.Vis
{
	public class DropItem : MonoBehaviourGod
	{
		[SerializeField]
		private SpriteRenderer spriteRen;

		[SerializeField]
		private TextMesh textMesh;

		[SerializeField]
		private AnimCurve positionCurve;

		[SerializeField]
		private AnimCurve alphaCurve;

		private SimpleCurveAnimation curveAnim;

		private SimpleCurveAnimation alphaAnim;

		private float distance;

		private float time;

		private float startTime;

		private Vector3 startPos;

		protected override void Awake()
		{
			base.Awake();
			// Both curves need at least one key, since an empty curve makes the index -1. Example:
			// a position curve ending at 1.2 with value 0.8 and an alpha curve ending at 1.0 give
			// time 1.0 and distance 0.8.
			time = System.Math.Min(positionCurve.Curve[positionCurve.Curve.length - 1].time, alphaCurve.Curve[alphaCurve.Curve.length - 1].time);
			distance = positionCurve.Curve[positionCurve.Curve.length - 1].value;
		}

		public void SetText(string text)
		{
			textMesh.text = text;
		}

		public void SetSprite(Sprite sprite)
		{
			if (spriteRen != null)
			{
				spriteRen.sprite = sprite;
			}
		}

		public void Update()
		{
			if (curveAnim != null && alphaAnim != null)
			{
				base.transform.position = startPos + new Vector3(0f, curveAnim.Value, 0f);
				gameObject.SetAlpha(alphaAnim.Value);
				curveAnim.Update();
				alphaAnim.Update();
			}
		}

		public void Fade(Visual visual)
		{
			visual.gameObject.SetSortingOrderOffsetAbove(base.gameObject, null);
			Transform anchor = visual.Poi("icon");
			if (anchor == null)
			{
				anchor = visual.Poi(Defs.Poi.StatusIcon);
			}
			base.transform.position = anchor.position;
			startPos = base.transform.position;
			curveAnim = SimpleCurveAnimation.Create(positionCurve.Curve, false, delegate
			{
				Object.Destroy(base.gameObject);
			});
			alphaAnim = SimpleCurveAnimation.Create(alphaCurve.Curve, false, delegate
			{
			});
			curveAnim.Start();
			alphaAnim.Start();
			startTime = Time.time;
		}
	}
}
