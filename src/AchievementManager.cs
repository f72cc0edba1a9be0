/*
 * Tracks achievement progress by id in DataManager's achievement list, where 100 counts as
 * unlocked; a report only raises progress, caps it at 100, saves the profile and posts an unlock
 * when the FacebookConnected pref exists.
 */
using UnityEngine;

public class AchievementManager : MonoBehaviour
{
	public bool isAchievementUnlock(string id)
	{
		Achievement achievement = GetAchievement(id);
		return achievement != null && achievement.progress >= 100f;
	}

	public void ReportAchievement(string id, float progress)
	{
		Achievement achievement = GetAchievement(id);
		if (achievement == null) {
			achievement = new Achievement(id, 0f);
			DataManager.achievement.achievementList.Add(achievement);
		}
		// A report at or below the stored progress returns unsaved: with 40 stored, 30 keeps 40,
		// while 150 stores 100.
		if (progress <= achievement.progress) {
			return;
		}
		achievement.progress = Mathf.Min(progress, 100f);
		DataManager.SaveProfile();

		if (achievement.progress >= 100f && PlayerPrefs.HasKey("FacebookConnected")) {
			SocialManager.PostAchievement(id);
		}
	}

	private Achievement GetAchievement(string id)
	{
		foreach (Achievement achievement in DataManager.achievement.achievementList) {
			if (achievement.id == id) {
				return achievement;
			}
		}
		return null;
	}
}
