using LitJson;

namespace FenveFen
{
	public class AudioToggle : ToggleButton
	{
		public enum Toggles
		{
			Music,Sounds,Vibro
		}

		public Toggles ToggleType;
		private bool active;

		protected override void Awake()
		{
			base.Awake();
			// The music toggle deactivates itself, so only sounds and vibration are normally
			// shown.
			if(ToggleType == Toggles.Music)
				gameObject.SetActive(false);
		}

		void OnEnable()
		{
			SetValues();
		}

		private void SetValues()
		{
			// active stays false while the stored value is applied, so a value-changed callback
			// during SetToggle writes nothing back.
			active = false;
			bool val = false;
			switch(ToggleType)
			{
			// The toggle is inverted: on means the setting is disabled.
			case Toggles.Music: val = !GameSettings.IsMusicEnabled(); break;
			case Toggles.Sounds: val = !GameSettings.IsSoundsEnabled(); break;
			case Toggles.Vibro: val = !GameSettings.IsVibroEnabled(); break;
			}
			SetToggle(val);
			active = true;
		}

		protected override void OnValueChanged(bool param)
		{
			if(active)
			{
				switch(ToggleType)
				{
				case Toggles.Music: GameSettings.EnableMusic(!param); break;
				case Toggles.Sounds: GameSettings.EnableSounds(!param); break;
				case Toggles.Vibro: GameSettings.EnableVibro(!param); break;
				}
			}
		}
	}
}
