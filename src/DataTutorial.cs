/*
 * Tracks progress through a tutorial's steps: the current step, actions done within it, and the
 * step to restore. IncrementAmount moves to the next step once the step's Count is reached. Only
 * StepToSave and Amount are persisted, so loading resumes at StepToSave.
 */
namespace CyreLor {

    using System.Collections.Generic;

    public class DataTutorial: Data {
        public DataTutorial(Dictionary<string, object> data): base(data) { }
        public DataTutorial(string id, IReference reference): base(id, reference) { }

        public long StepToSave { get; set; }
        public long Step { get; set; }
        public long Amount { get; set; }

        public void IncrementAmount() {
            Amount++;
            if(Amount >= CurrentStep.Count) {
                IncrementStep();
                return;
            }
            Send();
        }
        public void IncrementStep() {
            // A StepToSave of -1 means the new step itself is saved; any other value pins it. For
            // example, step 2 with StepToSave 1 moves to 3 but saves 1.
            long preStepId = CurrentStep.StepToSave;
            Step++;
            StepToSave = preStepId == -1 ? Step : preStepId;
            Amount = 0;
            Send();
        }

        public bool IsCompleted {
            get {
                // Completed once Step reaches the step count. Setting either true or false jumps
                // to the end and sends, unless the tutorial is already there.
                return Step >= Reference.Steps.Items.Count;
            }
            set {
                if(Step < Reference.Steps.Items.Count) {
                    Step = Reference.Steps.Items.Count;
                    Send();
                }
            }
        }

        public ReferenceTutorialStep CurrentStep {
            get { return Reference.Steps.ItemsByLevel[Step]; }
        }

        public ReferenceTutorial Reference {
            get { return (ReferenceTutorial)base.Reference; }
        }
        public override void Deserealize(Dictionary<string, object> data) {
            base.Deserealize(data);
            StepToSave = data.Extract<long>("step");
            Step = StepToSave;
            Amount = data.Extract<long>("amount");
        }

        public override Dictionary<string, object> Serialize() {
            Dictionary<string, object> dictionary = base.Serialize();
            dictionary["step"] = StepToSave;
            dictionary["amount"] = Amount;
            return dictionary;
        }
    }
}
