/*
 * Completes a hoopy level once the motorcycle is grounded, moving slower than 1 unit per second
 * and within 8 units of the goal. fixedTick returns early when any object it needs is absent or
 * the bike is not ready.
 */
using UnityEngine;

public class Game_Hoopy : MonoBehaviour {

	public static void fixedTick(){
		if(DeleteTestStuff.current == null || !DeleteTestStuff.current.isHoopy || Motorcycle_Controller.self == null || Motorcycle_Controller.self.goodToGo == false || LevelGoal.Instance == null){
			return;
		}


		float distance = (LevelGoal.Instance.transform.position - Motorcycle_Controller.self.transform.position).magnitude;

		bool closeEnough = (distance < 8.0f) && (Motorcycle_Controller.self.isAllGrounded);


		float stillMag = Motorcycle_Controller.self.body.velocity.magnitude;
		bool isStill = stillMag < 1.0f;

		if(closeEnough && isStill){
			LevelManager.LevelComplete();
		}
	}

	public static void cleanup(){
		
	}
}
