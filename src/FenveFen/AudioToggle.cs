/*
 * Binds a ToggleButton to the music, sound or vibration setting in GameSettings, where the toggle
 * being on means the setting is off. On enable it copies the stored setting into the toggle while
 * writes are suppressed. Later user changes write the negated value back. Music toggles hide
 * themselves in Awake.
 */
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
			if(ToggleType == Toggles.Music)
				gameObject.SetActive(false);
		}

		void OnEnable()
		{
			SetValues();
		}

		private void SetValues()
		{
			// Cleared while the stored setting is copied into the toggle, so any OnValueChanged
			// raised by SetToggle writes nothing back.
			active = false;
			bool isOn = false;
			switch(ToggleType)
			{
			case Toggles.Music: isOn = !GameSettings.IsMusicEnabled(); break;
			case Toggles.Sounds: isOn = !GameSettings.IsSoundsEnabled(); break;
			case Toggles.Vibro: isOn = !GameSettings.IsVibroEnabled(); break;
			}
			SetToggle(isOn);
			active = true;
		}

		protected override void OnValueChanged(bool isOn)
		{
			if(active)
			{
				switch(ToggleType)
				{
				case Toggles.Music: GameSettings.EnableMusic(!isOn); break;
				case Toggles.Sounds: GameSettings.EnableSounds(!isOn); break;
				case Toggles.Vibro: GameSettings.EnableVibro(!isOn); break;
				}
			}
		}
	}
}
