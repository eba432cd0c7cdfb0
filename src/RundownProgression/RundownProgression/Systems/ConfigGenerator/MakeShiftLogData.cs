/*
 * Plain settable properties for one terminal log: name, text, attached audio size and ID, and
 * follow-up dialog ID.
 */
namespace RundownProgression.ConfigFiles;

public class MakeShiftLogData
{
    public string FileName { get; set; }
    public string FileContent { get; set; }
    public int AttachedAudioByteSize { get; set; }
    public uint AttachedAudioFile { get; set; }
    public uint PlayerDialogToTriggerAfterAudio { get; set; }
}
