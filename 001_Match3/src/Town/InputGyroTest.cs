/*
 * Enables the gyroscope at Start. Every GUI pass it draws the rotation rate, attitude, enabled
 * flag and accelerometer reading as black labels at fixed screen rectangles.
 */
using UnityEngine;

namespace Town
{
    public class InputGyroTest : MonoBehaviour {
 
        Gyroscope m_Gyro;
    
        void Start () {
            m_Gyro = Input.gyro;
            m_Gyro.enabled = true;
        }
     
        void OnGUI () {
            GUI.color = Color.black;
            GUI.Label (new Rect (500, 300, 200, 40), "Gyro rotation rate " + m_Gyro.rotationRate);
            GUI.Label (new Rect (500, 350, 200, 40), "Gyro attitude" + m_Gyro.attitude);
            GUI.Label (new Rect (500, 400, 200, 40), "Gyro enabled : " + m_Gyro.enabled);
            GUI.Label (new Rect (500, 450, 200, 40), "acc value : " + Input.acceleration);
        }
    }
}
