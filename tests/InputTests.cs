using System.Collections.Generic;
using System.Linq;
using Host;
using InControl;
using TABGInput;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using XInputDotNetPure;
using Xunit;

namespace Tests
{
    // Keys and input: bindings, action flags, the character's and a vehicle's input, key events, the game pad.
    public class InputTests : MenuGame
    {
        private static void GoOfflineToPlay()
        {
            SceneManager.RegisterScene(PlaygroundScene.Index, PlaygroundScene.Name, PlaygroundScene.Build);
            Run("key Escape", "click OfflineButton", "step 3");
            Assert.NotNull(Player.localPlayer);
        }

        [Fact]
        public void M12_ARebindingIsSavedAndReplacesTheDefaultAtTheNextLoad()
        {
            PlayerActions actions = PlayerActions.CreateWithDefaultBindings();
            actions.m_Jump.ClearBindings();
            actions.m_Jump.AddBinding(new KeyBindingSource(Key.J));
            actions.SaveBindings();
            Assert.Contains("Jump", PlayerPrefs.GetString("Bindings"));

            PlayerActions next = PlayerActions.CreateWithDefaultBindings();
            next.LoadBindings();
            Run("down J");
            Assert.True(next.m_Jump.IsPressed);
            Run("up J", "down Space");
            Assert.False(next.m_Jump.IsPressed);
            Assert.True(next.m_Crouch.Bindings.Count == 3);
            Run("up Space");
        }

        [Fact]
        public void M12_VehicleBindingsKeepTheirOwnKey()
        {
            PlayerActionsVehicle vehicle = PlayerActionsVehicle.CreateWithDefaultBindings();
            vehicle.Honk.ClearBindings();
            vehicle.Honk.AddBinding(new KeyBindingSource(Key.K));
            vehicle.SaveBindings();
            PlayerActions.CreateWithDefaultBindings().SaveBindings();
            Assert.Contains("Honk Car", PlayerPrefs.GetString("Bindings Vehicle"));

            PlayerActionsVehicle next = PlayerActionsVehicle.CreateWithDefaultBindings();
            next.LoadBindings();
            Run("down K");
            Assert.True(next.Honk.IsPressed);
            Run("up K", "down H");
            Assert.False(next.Honk.IsPressed);
            Run("up H");
        }

        [Fact]
        public void M12_WithNothingSavedTheDefaultsStay()
        {
            PlayerPrefs.DeleteKey("Bindings");
            PlayerActions actions = PlayerActions.CreateWithDefaultBindings();
            actions.LoadBindings();
            Run("down Space");
            Assert.True(actions.m_Jump.IsPressed);
            Run("up Space");
        }

        [Fact]
        public void K1_HaxInputTurnsActionsIntoPressedAndReleasedFlags()
        {
            GoOfflineToPlay();
            PlayerActions.HaxAction interact = PlayerActions.Instance.Interact;
            Run("down F");
            Assert.True(interact.IsPressed && interact.WasPressed);
            Run("step 1");
            Assert.True(interact.IsPressed && !interact.WasPressed);
            Run("up F");
            Assert.True(!interact.IsPressed && interact.WasReleased);
        }

        [Fact]
        public void K2_KeysControlTheLocalCharacter()
        {
            GoOfflineToPlay();
            InputHandler input = Player.localPlayer.GetComponent<InputHandler>();
            Run("key C");
            Assert.True(input.isCrouching);
            Run("key Z");
            Assert.True(input.isProne && !input.isCrouching);
            Run("key Z", "down W", "step 2");
            Assert.True(input.isWalkingForward);
            Assert.True(input.inputMovementDirection.z > 0.5f);
            Run("down LeftShift", "step 2");
            Assert.True(input.isSpringting);
            Run("up LeftShift", "up W", "step 2");
            Assert.Equal(Vector3.zero, input.inputMovementDirection);
        }

        [Fact]
        public void K3_VehicleKeysSteerACarInControl()
        {
            GenericInputHandler input = new GameObject("Jeep").AddComponent<GenericInputHandler>();
            input.hasControl = true;
            Run("step 1", "down W", "down D", "down Space");
            Assert.Equal(new Vector3(1f, 0f, 1f), input.inputDirection);
            Assert.True(input.space);
            Run("up W", "up D", "up Space", "down S");
            Assert.Equal(Vector3.back, input.inputDirection);
            Run("up S", "down H");
            Assert.True(input.pressedH);
            Run("up H");
            input.hasControl = false;
            Run("down W");
            Assert.Equal(Vector3.zero, input.inputDirection);
            Run("up W");
        }

        [Fact]
        public void K4_AKeyFiresItsEventOncePerPress()
        {
            int calls = 0;
            InputEvent key = new GameObject("KeyEvent").AddComponent<InputEvent>();
            key.keyCode = KeyCode.K;
            key.inputEvent = new UnityEvent();
            key.inputEvent.AddListener(() => calls++);
            Run("step 1", "down K", "step 5");
            Assert.Equal(1, calls);
            Run("up K", "key K");
            Assert.Equal(2, calls);
        }

        [Fact]
        public void K5_TheGamePadReportsItsStateAndTakesVibration()
        {
            Assert.False(GamePad.GetState(PlayerIndex.One).IsConnected);
            GamePad.SetVibration(PlayerIndex.Two, 0.5f, 0.25f);
            Assert.Equal(new KeyValuePair<float, float>(0.5f, 0.25f), Imports.Vibration[1]);
        }
    }
}
