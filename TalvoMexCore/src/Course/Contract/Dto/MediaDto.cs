/*
 * Describes a media file by path, name, extension and length, with optional raw bytes. QuestionDto
 * treats non-null Bytes as an answered AudioWithText question.
 */
namespace TalvoMex.Core.Course.Contract.Dto
{
    public class MediaDto
    {
        public string FilePath { get; set; }
        public string FileName { get; set; }
        public string Extension { get; set; }
        public int Length { get; set; }
        public byte[] Bytes { get; set; }
        public MediaType Type { get; set; }
        public AudioState State { get; set; }
    }
}
