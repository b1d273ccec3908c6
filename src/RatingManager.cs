/*
 * Opens the store page for Application.identifier, then calls rateCB right away without waiting
 * for a rating.
 */
using UnityEngine;
using System;
using Simple_Utility_Template;

public class RatingManager : Singleton_Template<RatingManager> {

	public void showRating(string gameId, Action rateCB){
		Application.OpenURL ("market://details?id=" + Application.identifier);
		if (rateCB != null)
			rateCB ();
	}
}
