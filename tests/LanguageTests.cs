/*
 * Checks the resource words under the program's cultures, and that the formatted confirmation
 * texts include the ID they are given.
 */
using System.Globalization;
using System.Threading;
using DigPilotLanguage;
using DigPilotLanguage.Properties;
using Xunit;

public class LanguageTests
{
    [Fact]
    public void SecondCultureInProgramChangesTheMainWindowWords()
    {
        // The UI culture belongs to the thread, so it is saved here and restored in finally to
        // keep later tests on this thread unaffected.
        CultureInfo before = Thread.CurrentThread.CurrentUICulture;
        try
        {
            CultureInfo[] cultures = LanguageMethods.GetAllCulturesInProgram();
            // The test relies on the first culture in the program's list giving the English words
            // and the second giving the Norwegian ones.
            Thread.CurrentThread.CurrentUICulture = cultures[0];
            Assert.Equal("Sites", WordsDP.Sites);
            Thread.CurrentThread.CurrentUICulture = cultures[1];
            Assert.Equal("Anlegg", WordsDP.Sites);
            Assert.Equal("Innstillinger", WordsDP.Settings);
        }
        finally
        {
            Thread.CurrentThread.CurrentUICulture = before;
        }
    }

    [Fact]
    public void TheFeatureRequestConfirmationCarriesTheNewID()
    {
        // 4711 is only a sample ID; finding it in the result shows each resource string has a
        // placeholder for the ID.
        Assert.Contains("4711", string.Format(WordsDP.FeatureRequestAdded, 4711));
        Assert.Contains("4711", string.Format(WordsDP.FeatureInsertedYouWillBeNotified, 4711));
    }
}
