/*
 * When the car enters this trigger, tells the scene's ScoreCalculator to finish the game, and does
 * nothing if there is none.
 */
using UnityEngine;

public class FinishGame : MonoBehaviour {
	
	public GameController game;
	private GameObject car;
	
	void Start () {;
		this.game = Utils.FindSceneObject<GameController>();
		this.car = this.game.GetCar();
	}
	
	void OnTriggerEnter (Collider c) {
		if (c.gameObject == this.car) {
			ScoreCalculator calc = Utils.FindSceneObject<ScoreCalculator>();
			if (calc == null) return;
			
			calc.FinishGame();
		}
	}
}
