/*
 * Base receiver for input events: every handler is an empty virtual, so a subclass assigned to
 * InputControl.inputCTRL overrides only the events it needs. Movement handlers get axis values,
 * and the others fire once per detected press or repeat.
 */
using UnityEngine;

[AddComponentMenu("GarvaRen/Input/Input System")]
public class InputSystem : MonoBehaviour {
    //public Void
    public virtual void InputMoveVertical(float v) { }
    public virtual void InputMoveHorizontal(float v) { }
    public virtual void InputAction1() { }
    public virtual void InputAction2() { }
    public virtual void InputSwitch(int dir) { }
    public virtual void InputPause() { }

    //in menu
    public virtual void InputMoveVerticalRIGHT(float v) { }
    public virtual void InputMoveHorizontalRIGHT(float h) { }
    public virtual void InputRight() { }
    public virtual void InputLeft() { }
    public virtual void InputUp() { }
    public virtual void InputDown() { }
    public virtual void InputSelect() { }
    public virtual void InputBack() { }
}
