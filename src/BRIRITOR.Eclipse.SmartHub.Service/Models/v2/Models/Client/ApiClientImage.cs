/*
 * Plain data holder for one image record: nullable image id, client id and creation date, with
 * image data, extension, type, link, reference id and uid as strings.
 */
using System;

namespace BRIRITOR.Eclipse.Web.Api.Models.v2.Models.Client
{
    public class ApiClientImage
    {
        public int? ImageId { get; set; }
        public int? ClientId { get; set; }
        public string ImageData { get; set; }
        public string FileExtension { get; set; }
        public string ImageType { get; set; }
        public DateTime? CreateDate { get; set; }
        public string ImageLink { get; set; }
        public string ReferenceId { get; set; }
        public string Uid { get; set; }
    }
}
