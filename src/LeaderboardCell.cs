/*
 * Fills one leaderboard row from a hashtable entry; when isMe is true, the row is highlighted and
 * named YOU. Otherwise the name is shown in upper case.
 */
using System;
using System.Collections;
using UnityEngine;

public class LeaderboardCell : MonoBehaviour {
	
	public UILabel positionLabel;
	public UILabel nameLabel;
	public UILabel highscoreLabel;
	public UISprite highlight;
	
	public void Refresh(Hashtable ht){
		positionLabel.text = (string)ht["position"];
		highscoreLabel.text = (string)ht["highscore"];
		
		if((bool)ht["isMe"]){
			highlight.spriteName = "LeaderboardCellBackgroundYOU";
			nameLabel.text = "YOU";
		}else{
			nameLabel.text = ht["name"].ToString().ToUpper();
			highlight.spriteName = "LeaderboardCellBackground";
		}
	}
}
