/*
 * Defines the game's input actions on an InControl PlayerActionSet and builds a default set of
 * keyboard and gamepad bindings. The constructor only creates the named actions and the Left/Right
 * axis. CreateWithDefaultBindings adds the defaults and sets how the player can rebind actions at
 * runtime.
 */
using UnityEngine;
using InControl;

public class PlayerControls : PlayerActionSet
{

    public PlayerAction Exit;
        public PlayerAction Encyclopedia;
    public PlayerAction Build;
    public PlayerAction Train;
    public PlayerAction CallInfantry;
    public PlayerAction CallArcher;
    public PlayerAction ArrowRain;
    public PlayerAction CallViking;
    public PlayerAction CallEagles;
    public PlayerAction ThrowSpear;
    public PlayerAction Left;
	public PlayerAction Right;
    public PlayerOneAxisAction Move;
    public PlayerAction skipWave;
    
	public PlayerControls()
	{
        
        // The strings are the action names InControl stores and shows when listing or rebinding.
        Exit = CreatePlayerAction( "Exit" );
            Encyclopedia = CreatePlayerAction("Encyclopedia");
        Build = CreatePlayerAction( "Build/Upgrade");
        Train = CreatePlayerAction("Train/Upgrade");
        CallInfantry = CreatePlayerAction( "Call Infantry" );
        CallArcher = CreatePlayerAction( "Call Archer" );
        ArrowRain = CreatePlayerAction( "Magic 1(Arrow rain)" );
        CallViking = CreatePlayerAction( "Magic 2(Summon warrior)" );
        CallEagles = CreatePlayerAction( "Magic 3(Wrath of Gods)" );
        ThrowSpear = CreatePlayerAction("Throw spear");
		Left  = CreatePlayerAction( "Move Left" );
        Right = CreatePlayerAction( "Move Right" );
		// Left is the negative side and Right the positive side of one axis: holding Left reads -1
		// and holding Right reads +1.
		Move = CreateOneAxisPlayerAction( Left, Right );
        skipWave = CreatePlayerAction( "Skip wave" );
        
    }
    public static PlayerControls CreateWithDefaultBindings()
	{
		var playerActions = new PlayerControls();
        // Every button action gets one key and one gamepad control; Left and Right each get an
        // arrow key, a letter key and a left-stick direction.
        playerActions.Encyclopedia.AddDefaultBinding(Key.I);
        playerActions.Encyclopedia.AddDefaultBinding(InputControlType.DPadDown);
        playerActions.Exit.AddDefaultBinding(Key.Escape);
        playerActions.Exit.AddDefaultBinding(InputControlType.Command);
		playerActions.Build.AddDefaultBinding(Key.E);
        playerActions.Build.AddDefaultBinding(InputControlType.Action1);
		playerActions.Train.AddDefaultBinding(Key.T);
        playerActions.Train.AddDefaultBinding(InputControlType.Action4);
		playerActions.CallInfantry.AddDefaultBinding(Key.N);
        playerActions.CallInfantry.AddDefaultBinding(InputControlType.Action3);
		playerActions.CallArcher.AddDefaultBinding(Key.M);
        playerActions.CallArcher.AddDefaultBinding(InputControlType.Action2);
        playerActions.ArrowRain.AddDefaultBinding(Key.Key1);
        playerActions.ArrowRain.AddDefaultBinding(InputControlType.DPadLeft);
        playerActions.CallViking.AddDefaultBinding(Key.Key2);
        playerActions.CallViking.AddDefaultBinding(InputControlType.DPadUp);
        playerActions.CallEagles.AddDefaultBinding(Key.Key3);
        playerActions.CallEagles.AddDefaultBinding(InputControlType.DPadRight);
        playerActions.ThrowSpear.AddDefaultBinding(InputControlType.RightBumper);
        playerActions.ThrowSpear.AddDefaultBinding(Key.F);
        playerActions.skipWave.AddDefaultBinding(Key.K);
        playerActions.skipWave.AddDefaultBinding(InputControlType.LeftBumper);
		playerActions.Left.AddDefaultBinding( Key.LeftArrow );
		playerActions.Right.AddDefaultBinding( Key.RightArrow );
        playerActions.Left.AddDefaultBinding(Key.A);
		playerActions.Right.AddDefaultBinding(Key.D);

		playerActions.Left.AddDefaultBinding( InputControlType.LeftStickLeft );
		playerActions.Right.AddDefaultBinding( InputControlType.LeftStickRight );
       
        
		// Rebinding settings: devices InControl does not recognize are accepted, and each action
		// keeps at most 4 bindings.
		playerActions.ListenOptions.IncludeUnknownControllers = true;
		playerActions.ListenOptions.MaxAllowedBindings = 4;

		// A newly bound input is removed from any other action in this set that already used it.
		playerActions.ListenOptions.UnsetDuplicateBindingsOnSet = true;
		playerActions.ListenOptions.OnBindingFound = (action, binding) => {
			// Pressing Escape while listening cancels the rebind, and returning false refuses
			// Escape as a binding.
			if (binding == new KeyBindingSource( Key.Escape ))
            {
				action.StopListeningForBinding();
				return false;
			}
			return true;
		};
		playerActions.ListenOptions.OnBindingAdded += (action, binding) => {
			// Only logs; added or rejected bindings change nothing else here.
			Debug.Log( "Binding added... " + binding.DeviceName + ": " + binding.Name );
		};
		playerActions.ListenOptions.OnBindingRejected += (action, binding, reason) => {
			Debug.Log( "Binding rejected... " + reason );
		};

		return playerActions;
	}
}
