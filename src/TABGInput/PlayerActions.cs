/*
 * Defines the on-foot control set. Each action is created by name, given default gamepad, keyboard
 * and mouse bindings, and combined into two-axis Move and Aim controls. Instance builds one shared
 * set on first access, applying the defaults and then any bindings saved in PlayerPrefs, so a
 * saved layout wins. SaveBindings writes the whole set back as one string under the "Bindings"
 * key. InputType reports keyboard or controller from the last input, and GetCurrentBinds turns an
 * action's keyboard and mouse bindings into display text.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using InControl;

namespace TABGInput {
	public class PlayerActions : PlayerActionSet {
		public PlayerAction m_Fire;
		public PlayerAction m_AimDownSight;
		public PlayerAction m_NextFiringMode;
		public PlayerAction m_Sprint;
		public PlayerAction m_Jump;
		public PlayerAction m_Crouch;
		public PlayerAction m_Prone;
		public PlayerAction m_Gangsta;
		public PlayerAction m_Interact;
		public PlayerAction m_Reload;
		public PlayerAction m_Holster;
		public PlayerAction m_OpenMap;
		public PlayerAction m_PlaceMarker;
		public PlayerAction m_PrimarySlot;
		public PlayerAction m_SecondarySlot;
		public PlayerAction m_ThirdSlot;
		public PlayerAction m_GrenadeSlot;
		public PlayerAction m_ToggleDualWield;
		public PlayerAction m_Inventory;

		/// <summary>
		/// HaxAction objects hold plain pressed and released flags, one per button action, kept
		/// apart from the InControl actions with the m_ prefix; the constructor creates every one,
		/// so none is null.
		/// </summary>
		public HaxAction Fire, AimDownSight, NextFiringMode, Sprint, Jump, Crouch, Prone, Gangsta,
		Interact, Reload, Holster, OpenMap, PlaceMarker, PrimarySlot, SecondarySlot, ThirdSlot,
		GrenadeSlot, ToggleDualWield, Inventory;

		public PlayerAction MoveLeft;
		public PlayerAction MoveRight;
		public PlayerAction MoveUp;
		public PlayerAction MoveDown;
		public PlayerTwoAxisAction Move;

		public PlayerAction AimLeft;
		public PlayerAction AimRight;
		public PlayerAction AimUp;
		public PlayerAction AimDown;
		public PlayerTwoAxisAction Aim;

		public class HaxAction {
			public bool WasPressed;

			public bool IsPressed;

			public bool WasReleased;
		}

		/// <summary>
		/// Any means the type is derived from the last input; CreateWithDefaultBindings sets it to
		/// Any.
		/// </summary>
		private InputType mInputType;

		public PlayerActions() {
			// These names identify each action in the data written by Save, so renaming one leaves
			// any previously saved binding for it unloaded.
			m_Fire = CreatePlayerAction("Fire");
			m_AimDownSight = CreatePlayerAction("Aim Down Sight");
			m_NextFiringMode = CreatePlayerAction("Next Firing Mode");
			m_Sprint = CreatePlayerAction("Sprint");
			m_Jump = CreatePlayerAction("Jump");
			m_Crouch = CreatePlayerAction("Crouch");
			m_Prone = CreatePlayerAction("Prone");
			m_Gangsta = CreatePlayerAction("Gangsta");
			m_Interact = CreatePlayerAction("Interact");
			m_Reload = CreatePlayerAction("Reload");
			m_Holster = CreatePlayerAction("Holster");
			m_OpenMap = CreatePlayerAction("Open Map");
			m_PlaceMarker = CreatePlayerAction("Place Marker");
			m_PrimarySlot = CreatePlayerAction("PrimarySlot");
			m_SecondarySlot = CreatePlayerAction("SecondarySlot");
			m_ThirdSlot = CreatePlayerAction("ThirdSlot");
			m_GrenadeSlot = CreatePlayerAction("GrenadeSlot");
			m_ToggleDualWield = CreatePlayerAction("Toggle Dual Wield");
			m_Inventory = CreatePlayerAction ("Inventory");

			MoveLeft = CreatePlayerAction("Move Left");
			MoveRight = CreatePlayerAction("Move Right");
			MoveUp = CreatePlayerAction("Move Up");
			MoveDown = CreatePlayerAction("Move Down");
			// Argument order is negative X, positive X, negative Y, positive Y, so MoveUp gives
			// positive Y and MoveDown gives negative Y.
			Move = CreateTwoAxisPlayerAction(MoveLeft, MoveRight, MoveDown, MoveUp);

			AimLeft = CreatePlayerAction("Aim Left");
			AimRight = CreatePlayerAction("Aim Right");
			AimUp = CreatePlayerAction("Aim Up");
			AimDown = CreatePlayerAction("Aim Down");
			Aim = CreateTwoAxisPlayerAction(AimLeft, AimRight, AimDown, AimUp);



			Fire = new HaxAction();
			AimDownSight = new HaxAction();
			NextFiringMode = new HaxAction();
			Sprint = new HaxAction();
			Jump = new HaxAction();
			Crouch = new HaxAction();
			Prone = new HaxAction();
			Gangsta = new HaxAction();
			Interact = new HaxAction();
			Reload = new HaxAction();
			Holster = new HaxAction();
			OpenMap = new HaxAction();
			PlaceMarker = new HaxAction();
			PrimarySlot = new HaxAction();
			SecondarySlot = new HaxAction();
			ThirdSlot = new HaxAction();
			GrenadeSlot = new HaxAction();
			ToggleDualWield = new HaxAction();
			Inventory = new HaxAction ();

		
		}

		/// <summary>
		/// Backing field for Instance; it stays null until first access.
		/// </summary>
		static PlayerActions _instance = null;
		/// <summary>
		/// Keeps only key and mouse bindings and joins their names with " or ", skipping gamepad
		/// bindings. For the default Crouch (Action2, C, LeftControl) the result is the C name,
		/// then " or ", then the Left Control name. An action with only controller bindings gives
		/// an empty string.
		/// </summary>
		public static string GetCurrentBinds(PlayerAction action) {

			var binds = action.Bindings;
			List<BindingSource> filtered = new List<BindingSource>();
			for (int i = 0; i < binds.Count; i++) {
				if (binds [i].BindingSourceType == BindingSourceType.KeyBindingSource
				|| binds [i].BindingSourceType == BindingSourceType.MouseBindingSource)
					filtered.Add (binds [i]);
			}

			string binding = string.Empty;
			for (int i = 0; i < filtered.Count; i++) {
				binding += filtered [i].Name;
				// The separator goes only between entries, so a single binding yields just its
				// name.
				if (i < filtered.Count - 1)
					binding += " or ";
			}
			return binding;
		}

		public static PlayerActions Instance {
			get {
				// Defaults must exist before LoadBindings, so that the saved bindings replace them
				// on the same actions.
				if (_instance == null) {
					_instance = CreateWithDefaultBindings ();
					_instance.LoadBindings ();
				}
				return _instance;
			}
		}

		public InputType InputType {
			get {
				// With Any, the answer follows LastInputType: no input yet, a key or the mouse
				// gives Keyboard, and a known or unknown gamepad gives Controller. For example,
				// after a right-trigger shot it reports Controller until a key or mouse input
				// comes next. Source types not listed fall through and return Any.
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

		public static PlayerActions CreateWithDefaultBindings() {
			PlayerActions inputActions = new PlayerActions();

			// An action can hold several defaults at once, and any one of them triggers it.
			inputActions.m_Fire.AddDefaultBinding(InputControlType.RightTrigger);
			inputActions.m_Fire.AddDefaultBinding(Mouse.LeftButton);
			inputActions.m_AimDownSight.AddDefaultBinding(Mouse.RightButton);
			inputActions.m_AimDownSight.AddDefaultBinding(InputControlType.LeftTrigger);
			inputActions.m_NextFiringMode.AddDefaultBinding(Key.V);
			inputActions.m_NextFiringMode.AddDefaultBinding(Mouse.Button5);
			inputActions.m_NextFiringMode.AddDefaultBinding(InputControlType.RightStickButton);
			inputActions.m_Sprint.AddDefaultBinding(Key.LeftShift);
			inputActions.m_Sprint.AddDefaultBinding(InputControlType.LeftStickButton);
			// Action3 is a default for both Interact and Reload, so on a gamepad that one button
			// drives both actions.
			inputActions.m_Interact.AddDefaultBinding(InputControlType.Action3);
			inputActions.m_Interact.AddDefaultBinding(Key.F);
			inputActions.m_Jump.AddDefaultBinding(Key.Space);
			inputActions.m_Jump.AddDefaultBinding(InputControlType.Action1);

			inputActions.m_Crouch.AddDefaultBinding(InputControlType.Action2);
			inputActions.m_Crouch.AddDefaultBinding(Key.C);
			inputActions.m_Crouch.AddDefaultBinding(Key.LeftControl);
			inputActions.m_Prone.AddDefaultBinding(InputControlType.Action4);
			inputActions.m_Prone.AddDefaultBinding(Key.Z);

			inputActions.m_Gangsta.AddDefaultBinding(Key.G);
			inputActions.m_Reload.AddDefaultBinding(Key.R);
			inputActions.m_Reload.AddDefaultBinding(InputControlType.Action3);
			inputActions.m_PrimarySlot.AddDefaultBinding(Key.Key1);
			inputActions.m_PrimarySlot.AddDefaultBinding(InputControlType.DPadRight);
			inputActions.m_SecondarySlot.AddDefaultBinding(Key.Key2);
			inputActions.m_SecondarySlot.AddDefaultBinding(InputControlType.DPadLeft);
			inputActions.m_ThirdSlot.AddDefaultBinding(Key.Key3);
			inputActions.m_ThirdSlot.AddDefaultBinding(InputControlType.DPadDown);
			inputActions.m_GrenadeSlot.AddDefaultBinding(Key.Key4);
			inputActions.m_GrenadeSlot.AddDefaultBinding(InputControlType.RightBumper);
			inputActions.m_ToggleDualWield.AddDefaultBinding(Key.Key0);
			inputActions.m_ToggleDualWield.AddDefaultBinding(Mouse.Button4);
			inputActions.m_Inventory.AddDefaultBinding (Key.Tab);
			inputActions.m_Inventory.AddDefaultBinding (InputControlType.Command);



			inputActions.m_Holster.AddDefaultBinding(Key.X);
			inputActions.m_Holster.AddDefaultBinding(InputControlType.DPadUp);

			inputActions.m_OpenMap.AddDefaultBinding(Key.M);
			inputActions.m_PlaceMarker.AddDefaultBinding(Key.E);

			inputActions.MoveLeft.AddDefaultBinding(Key.A);
			inputActions.MoveRight.AddDefaultBinding(Key.D);
			inputActions.MoveUp.AddDefaultBinding(Key.W);
			inputActions.MoveDown.AddDefaultBinding(Key.S);
			inputActions.MoveLeft.AddDefaultBinding(Key.LeftArrow);
			inputActions.MoveRight.AddDefaultBinding(Key.RightArrow);
			inputActions.MoveUp.AddDefaultBinding(Key.UpArrow);
			inputActions.MoveDown.AddDefaultBinding(Key.DownArrow);
			inputActions.MoveLeft.AddDefaultBinding(InputControlType.LeftStickLeft);
			inputActions.MoveRight.AddDefaultBinding(InputControlType.LeftStickRight);
			inputActions.MoveUp.AddDefaultBinding(InputControlType.LeftStickUp);
			inputActions.MoveDown.AddDefaultBinding(InputControlType.LeftStickDown);

			// Mouse movement is bound as four directions; PositiveY on AimUp makes moving the
			// mouse up aim up.
			inputActions.AimLeft.AddDefaultBinding(Mouse.NegativeX);
			inputActions.AimRight.AddDefaultBinding(Mouse.PositiveX);
			inputActions.AimUp.AddDefaultBinding(Mouse.PositiveY);
			inputActions.AimDown.AddDefaultBinding(Mouse.NegativeY);
			inputActions.AimLeft.AddDefaultBinding(InputControlType.RightStickLeft);
			inputActions.AimRight.AddDefaultBinding(InputControlType.RightStickRight);
			inputActions.AimUp.AddDefaultBinding(InputControlType.RightStickUp);
			inputActions.AimDown.AddDefaultBinding(InputControlType.RightStickDown);

			// ListenOptions only govern rebinding by listening for input. Unknown controllers,
			// mouse buttons, the scroll wheel and lone modifier keys can be captured.
			// MaxAllowedBindings 0 leaves the count per action unlimited, and a newly captured
			// binding is removed from any other action in this set that had it.
			inputActions.ListenOptions.IncludeUnknownControllers = true;
			inputActions.ListenOptions.MaxAllowedBindings = 0;
			inputActions.ListenOptions.UnsetDuplicateBindingsOnSet = true;

			inputActions.ListenOptions.IncludeMouseButtons = true;
			inputActions.ListenOptions.IncludeModifiersAsFirstClassKeys = true;
			inputActions.ListenOptions.IncludeMouseScrollWheel = true;
			// Set last so that InputType derives keyboard or controller from the latest input.
			inputActions.mInputType = TABGInput.InputType.Any;

			return inputActions;
		}
		/// <summary>
		/// Serializes the current bindings of every action into one string; the vehicle set uses
		/// its own key, so the two layouts never overwrite each other.
		/// </summary>
		public void SaveBindings() {
			var fileData = Save();
			PlayerPrefs.SetString("Bindings", fileData);
		}


		/// <summary>
		/// With no saved key the defaults are left as they are; call this after the defaults are
		/// added, as Instance does.
		/// </summary>
		public void LoadBindings() {

			if (PlayerPrefs.HasKey("Bindings")) {
				var fileData = PlayerPrefs.GetString ("Bindings");
				Load (fileData);
			}
		}
	}
}
