/*
 * Registers itself in ControlCenter on Start, offers empty virtual hooks for save files,
 * achievements and leaderboards, and asks the linked Collectables whether every hidden object is
 * unlocked.
 */
using UnityEngine;

public class Gamification : MonoBehaviour {
    public Collectables CollectablesCTRL;

    private void Start() {
        ControlCenter.gamificationCTRL = this;
    }

    public virtual void LoadFile() {
    }

    public virtual void WriteFile() {
    }

    public virtual void UnlockAchievement(int id) {
    }

    public virtual void SetLeaderboard(int id, int time) {
    }

    //See if the hidden scene is Unlocked
    public bool HiddenSceneIsUnlocked() {
        return CollectablesCTRL.HiddenSceneIsUnlocked();
    }
}
