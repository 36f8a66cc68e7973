/*
 * Maps the steps of a job onto a percentage range. Each step is added with a state id, a weight
 * and a text. Every AddStep call and every change to StartPerc or EndPerc recomputes each step's
 * offset and share of the range. GetProgressInfo then turns a state and a fraction done into a
 * percent and a message.
 */
namespace ZALVAREN.EddDtmSuite.Runtime
{
    using System.Collections;

    using ZALVAREN.EddDtmSuite.Runtime;
    using ZALVAREN.EddDtmSuite.Runtime.Variables;

    using DtmLibrary;

    public class ProgressCounter
    {
        private ArrayList steps;

        private int startPerc;
        private int endPerc;

        public ProgressCounter()
        {
            steps = new ArrayList();
            startPerc = 0;
            endPerc = 100;
        }

        public int StartPerc
        {
            get
            {
                return startPerc;
            }
            set
            {
                startPerc = value;
                calculate();
            }
        }

        public int EndPerc
        {
            get
            {
                return endPerc;
            }
            set
            {
                endPerc = value;
                calculate();
            }
        }

        public void AddStep(int state, double weight, string text)
        {
            steps.Add(new ProgressStep(state, weight, text));
            calculate();
        }

        public ProgressInfo GetProgressInfo(int state, double done, CommJob.JobTypes job)
        {
            ProgressInfo progInfo = new ProgressInfo();

            int percent = 0;

            // When several steps share a state, the last one wins. When none matches, Percent and
            // Message are left as the new ProgressInfo holds them.
            for (int i = 0; i < steps.Count; i++)
            {
                ProgressStep step = steps[i] as ProgressStep;
                if (step.state == state)
                {
                    // Example: range 0 to 100 with weights 1 and 3 gives the second step offset 25
                    // and share 75. At done 0.5 the result is (int)37.5 + 25 = 62.
                    percent = (int)(done * step.percent) + step.offset;
                    progInfo.Percent = percent;
                    progInfo.Message = step.text;
                }
            }
            // Show and JobType are set even when no step matched the state.
            progInfo.Show = true;
            progInfo.JobType = job;

            return progInfo;
        }

        public ProgressInfo GetProgressInfo(int state, double done, CommJob.JobTypes job, string additionalInformation)
        {
            ProgressInfo progInfo = GetProgressInfo (state, done, job);
            progInfo.AdditionalInformation = additionalInformation;

            return progInfo;
        }

        private void calculate()
        {
            double maxWeight = 0;

            if (steps.Count > 0)
            {
                for (int i = 0; i < steps.Count; i++)
                {
                    maxWeight += (steps[i] as ProgressStep).weight;
                }
                // The ratio is the percentage points per unit of weight. For a range of 0 to 100
                // and a total weight of 4, the ratio is 25.
                double ratio = (endPerc - (double)startPerc) / maxWeight;
                int offset = startPerc;
                for (int i = 0; i < steps.Count; i++)
                {
                    (steps[i] as ProgressStep).offset = offset;
                    (steps[i] as ProgressStep).percent = (int)((steps[i] as ProgressStep).weight * ratio);

                    // A step whose share truncates to 0 gets 1, so even a step with a tiny weight
                    // moves the bar.
                    if ((steps[i] as ProgressStep).percent == 0)
                        (steps[i] as ProgressStep).percent = 1;

                    offset += (int)(steps[i] as ProgressStep).percent;
                    // Only the running offset is capped at 99, so a later step starts at 99 at
                    // most. Its share is not capped.
                    if (offset > 99)
                        offset = 99;
                }
            }
        }
    }

    internal class ProgressStep
    {
        public double percent;
        public double weight;
        public int state;
        public int offset;
        public string text;

        public ProgressStep(int state, double weight, string text)
        {
            this.weight = weight;
            this.state = state;
            this.text = text;
        }
    }
}
