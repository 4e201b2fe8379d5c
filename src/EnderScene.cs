/*
 * Singleton whose EndGame call clears all DOTween tweens at once.
 */
using UnityEngine;
using DG.Tweening;

public class EnderScene : MonoBehaviour {
    
    public static EnderScene Instance;

	
	void Awake () {
        Instance = this;
    }
    
    public void EndGame() {
        print("KILL ALL");
        DOTween.Clear();
    }
}
