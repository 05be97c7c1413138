/*
 * Pops in a row of star textures one after another, gold for the first TotalGoldStars and silver
 * after that. OnEnable builds the per-star speed, direction and decay lists that OnDisable clears.
 * Update waits briefly, then pulses each star's scale with a decaying speed, and when the last
 * star stops it gives the gold stars one final bounce.
 */
using UnityEngine;
using System.Collections.Generic;

public class StarAnimation : MonoBehaviour {

	public List<GUITexture> Stars = new List<GUITexture>();
	public List<float> StarSpeed = new List<float>();
	public List<bool> StarGoingUp = new List<bool>();
	public List<float> PowerLossRate = new List<float>();

	public Texture2D GoldStar;
	public Texture2D SilverStar;
	public static int TotalGoldStars = 0;

	public float TweenSpeed = 1.0f;
	public float BasePowerlossRate = 0.8f;
	private float InitDelay = 0.5f;
	private float DelayCountdown;

	private float CurSpeed;

	private bool EndJumpDone = false;

	void OnEnable () {

		if (Stars.Count <= 0)
			return;

		EndJumpDone = false;

		DelayCountdown = InitDelay;

		for (int i = 0; i < Stars.Count; i++) {
			StarSpeed.Add (TweenSpeed);
			StarGoingUp.Add(true);
			PowerLossRate.Add(BasePowerlossRate);

			if (i >= TotalGoldStars) {
				Stars[i].texture = SilverStar;
			} else {
				Stars[i].texture = GoldStar;
			}

			Stars[i].transform.localScale = Vector3.zero;

		}
	}

	void OnDisable () {

		if (Stars.Count <= 0)
			return;

		StarSpeed.Clear ();
		StarGoingUp.Clear ();
		PowerLossRate.Clear ();

	}

	void Update () {

		if (DelayCountdown > 0) {
			DelayCountdown -= Time.deltaTime;
			return;
		}

		for (int i = 0; i < Stars.Count; i++) {

			// Stars animate while the last star still has speed; when it reaches zero the else
			// branch runs, and EndJumpDone keeps the animation going afterwards.
			if (StarSpeed [Stars.Count - 1] > 0.0f || EndJumpDone) {

				// A star starts only once the previous star's speed has dropped to 0.4 or less.
				if (i == 0 || (i > 0 && StarSpeed [i - 1] <= 0.4f)) {

					PowerLossRate[i] += (0.04f * Time.deltaTime);
					// Speed falls by the loss rate, which itself grows 0.04 per second, and is
					// clamped at zero.
					StarSpeed [i] = (StarSpeed [i] - (PowerLossRate [i] * Time.deltaTime) <= 0 ? 0 : StarSpeed [i] - (PowerLossRate [i] * Time.deltaTime));

					Vector3 TweenSize = new Vector3 (StarSpeed [i] * Time.deltaTime, StarSpeed [i] * Time.deltaTime, 0);

					if (StarGoingUp [i]) {

						// Scale bounces between about 0.16 at full speed and 0.075, and both
						// bounds approach 0.08 as the speed decays.
						if (Stars [i].transform.localScale.x >= 0.08f + (0.08f * (StarSpeed [i] / TweenSpeed))) {

							StarGoingUp [i] = false;

						}

						Stars [i].transform.localScale += TweenSize;

					} else {

						if (Stars [i].transform.localScale.x <= 0.08f + (-0.005f * (StarSpeed [i] / TweenSpeed))) {
							StarGoingUp [i] = true;
						}

						Stars [i].transform.localScale -= TweenSize;

					}
				}

			} else {

				if (!EndJumpDone) {
					EndJumpDone = true;
					for (int j = 0; j < Stars.Count; j++) {
						if (Stars [j].texture == GoldStar) {
							StarSpeed [j] = 0.25f;
							PowerLossRate [j] = (0.7f);
							StarGoingUp [j] = true;
						}
					}
				}

			}

		}

	}
}
