/*
 * Holds one speech entry read from TopSpeeches.xml, with each field, Rank included, kept as the
 * element's text.
 */
namespace TopSpeeches
{
    //Define TopSpeech details.
    public class TopSpeech
    {
        public string Rank { get; set; }
        public string Speaker { get; set; }
        public string Title { get; set; }
        public string AudioFile { get; set; }
        public string Hyperlink { get; set; }


    }
}
