/*
 * Update wizard steps in order; the numbers in the names skip 4, while the values run 0 to 7.
 */
namespace JaldaLin
{
    public enum UpdateWizardStep
    {
        Step_0,
        Step1_Question1,
        Step2_Question2,
        Step3_Question3,
        Step5_Question5_OnlyVersionGroupsWithBulbs,
        Step6_Question5b_VersionToInstallSelect,
        Step7_Progress,
        Step8_Question6_Results
    }
}
