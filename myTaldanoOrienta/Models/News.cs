using System;

using myTaldanoOrienta.Abstractions;
using myTaldanoOrienta.Utilities;

namespace myTaldanoOrienta.Models
{
    public class News
    {
        /// <summary>
        /// News identifier, of type String.
        /// </summary>
        public String Id { get; set; }

        /// <summary>
        /// Title of news.
        /// </summary>
        public String Title { get; set; }

        /// <summary>
        /// Description of news.
        /// </summary>
        public String Description { get; set; }

        /// <summary>
        /// Thumbnail of news, thumbnail string of type url.
        /// </summary>
        public String Thumbnail { get; set; }


        //valid image size are: thumbnail, medium, medium_large, post-thumbnail
        /// <summary>
        /// MediumImage of news, he variable content medium image of type url.
        /// </summary>
        public String MediumImage { get; set; }

        /// <summary>
        /// This is rebuilt on every access and not cached. It is empty whenever Description is null
        /// or whitespace, even if Title and MediumImage are set.
        /// </summary>
        public String Html => HtmlUtilityClass.GenerateHtmlContent(this.Description, this.Title, this.MediumImage);
    }
}
