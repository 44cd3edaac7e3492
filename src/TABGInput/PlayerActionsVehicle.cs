/*
 * Driving controls are kept in their own action set, separate from the on-foot set. It has the
 * same lazy shared Instance, the same defaults-then-saved loading and the same
 * keyboard-or-controller InputType logic. Steering and throttle combine into one two-axis Move
 * control, and bindings persist in PlayerPrefs under "Bindings Vehicle".
 */
using UnityEngine;
using System.Linq;
using InControl;

namespace TABGInput {
	public class PlayerActionsVehicle : PlayerActionSet {
		public PlayerAction HandBrake;
		public PlayerAction Honk;
		public PlayerAction TurnLeft;
		public PlayerAction TurnRight;
		public PlayerAction Accelerate;
		public PlayerAction Brake;

		public PlayerTwoAxisAction Move;



		InputType mInputType;


		public PlayerActionsVehicle() {
			HandBrake = CreatePlayerAction("Hand Brake");
			Honk = CreatePlayerAction("Honk Car");
			TurnLeft = CreatePlayerAction("Turn Left");
			TurnRight = CreatePlayerAction("Turn Right");
			Accelerate = CreatePlayerAction("Accelerate");
			Brake = CreatePlayerAction("Brake");
			// Brake is the negative Y and Accelerate the positive Y, so pushing the left stick
			// down reads as braking and pushing it up as accelerating; TurnLeft and TurnRight give
			// X.
			Move = CreateTwoAxisPlayerAction(TurnLeft, TurnRight, Brake, Accelerate);
		}

		static PlayerActionsVehicle _instance = null;
		public static PlayerActionsVehicle Instance {
			get {
				// Created on first access; LoadBindings then replaces the defaults with any saved
				// driving layout.
				if (_instance == null) {
					_instance = CreateWithDefaultBindings ();
					_instance.LoadBindings ();
				}
				return _instance;
			}
		}

		public InputType InputType {
			get {
				// Same mapping as the on-foot set: none, keys or mouse mean Keyboard, any gamepad
				// means Controller, and other source types return Any.
				if (mInputType == InputType.Any) {
					switch (LastInputType) {

					case BindingSourceType.None:
						return TABGInput.InputType.Keyboard;
					case BindingSourceType.DeviceBindingSource:
						return TABGInput.InputType.Controller;

					case BindingSourceType.KeyBindingSource:
					case BindingSourceType.MouseBindingSource:
						return TABGInput.InputType.Keyboard;

					
					case BindingSourceType.UnknownDeviceBindingSource:
						return TABGInput.InputType.Controller;
					}
				}
				return mInputType;
			}
		}
		public static PlayerActionsVehicle CreateWithDefaultBindings() {
			PlayerActionsVehicle inputActions = new PlayerActionsVehicle();

			//handbrake, honk, turn left, turn right, accelerate, brake


			inputActions.HandBrake.AddDefaultBinding(Key.Space);
			inputActions.Honk.AddDefaultBinding(Key.H);
			// Space is HandBrake's only default, so the hand brake has no gamepad default, while
			// Honk has both.
			inputActions.Honk.AddDefaultBinding(InputControlType.RightStickButton);

			// WASD and the arrow keys match the on-foot move keys. Because this is a separate set,
			// unsetting duplicates during rebinding does not strip them from the on-foot actions.
			inputActions.TurnLeft.AddDefaultBinding(Key.A);
			inputActions.TurnRight.AddDefaultBinding(Key.D);
			inputActions.Accelerate.AddDefaultBinding(Key.W);
			inputActions.Brake.AddDefaultBinding(Key.S);
			inputActions.TurnLeft.AddDefaultBinding(Key.LeftArrow);
			inputActions.TurnRight.AddDefaultBinding(Key.RightArrow);
			inputActions.Accelerate.AddDefaultBinding(Key.UpArrow);
			inputActions.Brake.AddDefaultBinding(Key.DownArrow);
			inputActions.TurnLeft.AddDefaultBinding(InputControlType.LeftStickLeft);
			inputActions.TurnRight.AddDefaultBinding(InputControlType.LeftStickRight);
			inputActions.Accelerate.AddDefaultBinding(InputControlType.LeftStickUp);
			inputActions.Brake.AddDefaultBinding(InputControlType.LeftStickDown);


			inputActions.ListenOptions.IncludeUnknownControllers = true;
			inputActions.ListenOptions.MaxAllowedBindings = 0;
			inputActions.ListenOptions.UnsetDuplicateBindingsOnSet = true;

			inputActions.ListenOptions.IncludeMouseButtons = true;
			inputActions.ListenOptions.IncludeModifiersAsFirstClassKeys = true;
			inputActions.ListenOptions.IncludeMouseScrollWheel = true;
			inputActions.mInputType = TABGInput.InputType.Any;

			return inputActions;
		}
		public void SaveBindings() {
			var fileData = Save();
			PlayerPrefs.SetString("Bindings Vehicle", fileData);
		}


		public void LoadBindings() {

			if (PlayerPrefs.HasKey("Bindings Vehicle")) {
				var fileData = PlayerPrefs.GetString ("Bindings Vehicle");
				Load (fileData);
			}
		}
	}
}
