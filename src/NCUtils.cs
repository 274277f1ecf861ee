/*
 * Offers a static share call that returns at once without using its arguments.
 */
using UnityEngine;

public class NCUtils : MonoBehaviour {
   public static void ShareMore(string text = null, string url = null, string imagePath = null){
		return;
   }	
}
