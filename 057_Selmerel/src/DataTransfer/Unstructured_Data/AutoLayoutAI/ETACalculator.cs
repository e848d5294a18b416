/*
 * Estimates time remaining by scaling one fixed average task duration by the number of tasks still
 * left.
 */
using System;

namespace Selmerel.DataTransfer.Unstructured_Data.AutoLayoutAI;

public class ETACalculator(TimeSpan avgTimeTakenByTask)
{
    private readonly TimeSpan _avgTimeTakenByTask = avgTimeTakenByTask;

    public TimeSpan GetEstimateTimeLeft(int numOfTasksLeft = 1)
    {
        // Example: 30 seconds average with 4 tasks left gives 2 minutes; zero tasks gives zero.
        return _avgTimeTakenByTask.Multiply(numOfTasksLeft);
    }
}
