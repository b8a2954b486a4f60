/*
 * Carries the upload payload that Program serializes to JSON; Program sets only FilePath,
 * AgreegatorId, CameraId and VideoArray, so the rest are sent with defaults such as an empty Guid,
 * null strings and DateTime.MinValue.
 */
using System;

namespace ConvertVideo
{
    class VideoAttributes
    {
        public Guid Id { get; set; }
        public Guid AgreegatorId { get; set; }
        public Guid CameraId { get; set; }
        public string FilePath { get; set; }
        public string text { get; set; }
        public string ThumbnailUrl { get; set; }
        public string MediaCaption { get; set; }
        public DateTime start_date { get; set; }
        public DateTime end_date { get; set; }
        public string TextHeadLine { get; set; }
        public string TextDetails { get; set; }
        public Boolean IsCloud { get; set; }
        public DateTime CreatedDate { get; set; }
        public DateTime? ModifiedDate { get; set; }
        public byte[] VideoArray { get; set; }
    }
}
