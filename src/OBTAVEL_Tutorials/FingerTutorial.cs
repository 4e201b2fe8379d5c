namespace OBTAVEL_Tutorials
{
    /// <summary>
    /// A row of finger hints shown one at a time: Play shows the first, NextStep hides the shown one
    /// and shows the next, Hide and Show take the current one away and bring it back (pause). After
    /// the last step NextStep shows nothing.
    /// </summary>
    public class FingerTutorial
    {
        private readonly TutorialPrimitiveBase[] steps;
        private int step = -1;

        public FingerTutorial(params TutorialPrimitiveBase[] steps)
        {
            this.steps = steps;
        }

        private TutorialPrimitiveBase Current
        {
            get { return step >= 0 && step < steps.Length ? steps[step] : null; }
        }

        public void Play()
        {
            Hide();
            step = 0;
            Show();
        }

        public void NextStep()
        {
            Hide();
            step++;
            Show();
        }

        public void Hide()
        {
            if (Current != null)
            {
                Current.Hide();
            }
        }

        public void Show()
        {
            if (Current != null)
            {
                Current.Show();
            }
        }
    }
}
