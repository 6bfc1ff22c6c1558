/*
 * Maps the JSON of a news post with its embedded featured media onto the app's News model. The
 * nested classes mirror the JSON shape: a rendered title and content, and a wp:featuredmedia array
 * whose first entry holds a dictionary of image sizes with source URLs. GetAdaptedObject first
 * fills any missing part of that chain with empty placeholders, mutating the adapter itself. It
 * then reads the thumbnail and medium URLs and copies everything into a new News.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Newtonsoft.Json;

using myTaldanoOrienta.Interfaces;
using myTaldanoOrienta.Models;
using ImTools;

namespace myTaldanoOrienta.Utilities.JsonAdapters
{
    public class NewsAdapter : IAdapter<News>
    {
        [JsonProperty("id")]
        public String Id { get; set; }

        [JsonProperty("title")]
        public GuidClass Title { get; set; }

        [JsonProperty("content")]
        public Content Description { get; set; }

        [JsonProperty("_embedded")]
        public Embedded Embedded { get; set; }

        /// <summary>
        /// Calling this again is harmless, because after the first call the placeholders are in
        /// place and the later branches find nothing missing.
        /// </summary>
        public News GetAdaptedObject()
        {
            // A missing title, or one without rendered text, becomes an empty string, so
            // Title.Rendered is never null when the News is built.
            if (Title == null)
            {
                Title = new GuidClass() { Rendered = "" };
            }
            else if (Title.Rendered == null)
            {
                Title.Rendered = "";
            }

            if (Description == null)
            {
                Description = new Content() { Rendered = "" };
            }else if (Description.Rendered == null)
            {
                Description.Rendered = "";
            }

            // These checks form one else-if chain, so only the first missing level is repaired,
            // and that repair rebuilds every level below it with empty thumbnail and medium
            // entries. When Sizes exists but lacks a key, nothing is added here, and the lookups
            // below fall back to an empty string.
            if (Embedded == null)
            {
                Embedded = new Embedded() { WpFeaturedmedia = new WpFeaturedmedia[1] { new WpFeaturedmedia() } };
                Embedded.WpFeaturedmedia[0].MediaDetails = new MediaDetails() { Sizes = new Dictionary<string, Size>() };
                Size thumbnail = new Size() { SourceUrl = "" };
                Size medium = new Size() { SourceUrl = "" };
                Embedded.WpFeaturedmedia[0].MediaDetails.Sizes.Add("thumbnail", thumbnail);
                Embedded.WpFeaturedmedia[0].MediaDetails.Sizes.Add("medium", medium);
            }
            else if (Embedded.WpFeaturedmedia.IsNullOrEmpty())
            {
                // Covers a null or empty media array; after this only index 0 is inspected.
                Embedded.WpFeaturedmedia = new WpFeaturedmedia[1] { new WpFeaturedmedia() };
                Embedded.WpFeaturedmedia[0].MediaDetails = new MediaDetails() { Sizes = new Dictionary<string, Size>() };
                Size thumbnail = new Size() { SourceUrl = "" };
                Size medium = new Size() { SourceUrl = "" };
                Embedded.WpFeaturedmedia[0].MediaDetails.Sizes.Add("thumbnail", thumbnail);
                Embedded.WpFeaturedmedia[0].MediaDetails.Sizes.Add("medium", medium);
            }
            else if (Embedded.WpFeaturedmedia[0].MediaDetails == null)
            {
                Embedded.WpFeaturedmedia[0].MediaDetails = new MediaDetails() { Sizes = new Dictionary<string, Size>() };
                Size thumbnail = new Size() { SourceUrl = "" };
                Size medium = new Size() { SourceUrl = "" };
                Embedded.WpFeaturedmedia[0].MediaDetails.Sizes.Add("thumbnail", thumbnail);
                Embedded.WpFeaturedmedia[0].MediaDetails.Sizes.Add("medium", medium);
            }
            else if (Embedded.WpFeaturedmedia[0].MediaDetails.Sizes == null)
            {
                Embedded.WpFeaturedmedia[0].MediaDetails.Sizes = new Dictionary<string, Size>();
                Size thumbnail = new Size() { SourceUrl = "" };
                Size medium = new Size() { SourceUrl = "" };
                Embedded.WpFeaturedmedia[0].MediaDetails.Sizes.Add("thumbnail", thumbnail);
                Embedded.WpFeaturedmedia[0].MediaDetails.Sizes.Add("medium", medium);
            }

            // Uses only the first media entry; a missing key or a null SourceUrl yields an empty
            // string, so sizes holding only "medium" give an empty Thumbnail.
            var thumbnails = Embedded.WpFeaturedmedia.FirstOrDefault()?.MediaDetails?.Sizes != null
                ? Embedded.WpFeaturedmedia.FirstOrDefault().MediaDetails.Sizes.GetValueOrDefault("thumbnail")?.SourceUrl ?? String.Empty
                : String.Empty;

            var mediums = Embedded.WpFeaturedmedia.FirstOrDefault()?.MediaDetails?.Sizes != null
                ? Embedded.WpFeaturedmedia.FirstOrDefault().MediaDetails.Sizes.GetValueOrDefault("medium")?.SourceUrl ?? String.Empty
                : String.Empty;

            // Id is copied as given and may be null.
            return new News()
            {
                Id = Id,
                Title = Title.Rendered,
                Description = Description.Rendered,
                Thumbnail = thumbnails,
                MediumImage = mediums
            };
        }
    }

    public class Content
    {
        [JsonProperty("rendered")]
        public String Rendered { get; set; }
    }

    public class Embedded
    {
        [JsonProperty("wp:featuredmedia")]
        public WpFeaturedmedia[] WpFeaturedmedia { get; set; }
    }

    public class WpFeaturedmedia
    {
        /// <summary>
        /// With NullValueHandling.Ignore, a JSON null leaves MediaDetails at its default, so
        /// GetAdaptedObject's placeholder branch handles it.
        /// </summary>
        [JsonProperty("media_details", NullValueHandling = NullValueHandling.Ignore)]
        public MediaDetails MediaDetails { get; set; }
    }

    public class GuidClass
    {
        [JsonProperty("rendered")]
        public String Rendered { get; set; }
    }

    public class MediaDetails
    {
        /// <summary>
        /// Keyed by size name; GetAdaptedObject reads only "thumbnail" and "medium".
        /// </summary>
        [JsonProperty("sizes")]
        public Dictionary<String, Size> Sizes { get; set; }
    }

    public class Size
    {
        [JsonProperty("source_url")]
        public String SourceUrl { get; set; }
    }
}
