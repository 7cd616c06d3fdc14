using Ralnotro.Lannemex.Punchline.SearchEngine;

namespace Ralnotro.Lannemex.Punchline.Json.JsonObjectSerializer
{
    /// <summary>
    /// What account/getFileState answers for a generated account file: isGenerated, fileMd5 and
    /// filePath.
    /// </summary>
    public class FileStateInfo
    {
        public GenerationStateType GenerationState { get; set; }

        public string MD5 { get; set; }

        public string FilePath { get; set; }
    }
}
