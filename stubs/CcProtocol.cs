// Stand-in of the workstation host (namespace CcProtocol of its type libraries): the exercise
// devices and phases. See README.md.
namespace CcProtocol
{
    public enum DeviceType { devTreadmill, devErgonmeter, devBP, devPrinter }

    /// <summary>Both spellings that the library uses, each with a value of its own.</summary>
    public enum PhaseType { ptUntracked, phaseNone, phasePretest, phaseExercise, phaseRecovery }
}
