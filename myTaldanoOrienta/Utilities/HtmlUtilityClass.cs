/*
 * Converts between news HTML from the server and what the app shows. RemoveHtmlContent strips
 * markup to plain text with HtmlAgilityPack, reusing one static HtmlDocument that it reloads on
 * each call. GenerateHtmlContent wraps a body fragment in a full page with a fixed stylesheet, a
 * title heading and a header image, using only string interpolation.
 */
using HtmlAgilityPack;
using System;
using System.Collections.Generic;
using System.Linq;

namespace myTaldanoOrienta.Utilities
{
    public static class HtmlUtilityClass
    {
		/// <summary>
		/// Reloaded by every RemoveHtmlContent call, so each call parses only its own input.
		/// </summary>
		readonly private static HtmlDocument _doc = new HtmlDocument();

		/// <summary>
		/// Inlined into the head of every page built by GenerateHtmlContent; the ids titleSection,
		/// title and headerImage it styles match the markup that method emits.
		/// </summary>
		const String HTML_STYLE = @"
			<link href=""https://fonts.googleapis.com/css?family=Open+Sans&display=swap"" rel=""stylesheet"" >
			<style>
				body {
					margin: 0px 20px 20px 20px;
					font-family: 'Open Sans', sans-serif;
					color: #000000;
					font-size: 15px;
				}
				#headerImage {
					width: 100%;
				}
				.extraImage {
					width: 100%;
				}
				#titleSection {
					text-align: center;
                    color: #9A0723;
				}
				#titleSection #title {
					display: inline-block;
					font-family: 'Open Sans', sans-serif;
					/*border-bottom: 2px solid {{backgroundColor}};*/
					font-size: x-large;
					/*text-transform: uppercase;*/
				}
				#titleSection #subtitle {
					color: #999999;
					margin-top: 0.25em;
					font-size: large;
				}
				#contentSection {
					margin: 0 1em 0.5em 1em;
					/*font-size: small;*/
				}
				#location {
					font-family: 'Open Sans', sans-serif;
					text-align: center;
					margin-top: 1em;
				}
				#location a {
					display: inline-block;
					text-decoration: none;
					border-radius: 2em;
					color: #FFFFFF;
					padding: 0.25em 1em;
				}
				#location a:active {
					opacity: 0.75;
				}
				#multimedia {
					text-align: center;
					margin-bottom: -0.25em;
					margin-top: -3em;
					margin-left: 0.75em;
					margin-right: 0.75em;
					display: flex;
					flex-wrap: wrap;
					justify-content: space-between;
				}
				.multimedia {
					font-family: 'Roboto Slab', serif;
					text-align: center;
					display: inline-block;
					min-width: 6em;
					margin: 0.25em;
					flex: 1;
				}
				.multimedia a {
					display: inline-block;
					width:100%;
					text-decoration: none;
					color: #FFFFFF;
					padding: 0.25em 0em;
				}
				.multimedia a:active {
					opacity: 0.75;
				}
				.multimedia img {
					max-height: 3em;
					padding:0;
					margin:0;
				}
				.multimedia div {
					margin-left: 0.25em;
					margin-right: 0.25em;
				}
			</style>";

        /// <summary>
        /// It removes HTML content from the input HTML string.
        /// </summary>
        /// <param name="htmlContent">The HTML string to clean.</param>
        /// <returns>A string without any HTML tag.</returns>
        public static String RemoveHtmlContent(String htmlContent)
        {
            // Null, empty or whitespace-only input returns an empty string without parsing.
            if (String.IsNullOrWhiteSpace(htmlContent))
                return String.Empty;

            try
            {
                _doc.LoadHtml(htmlContent);
                // InnerText joins the text of all nodes and drops the tags; entities such as &amp;
                // stay encoded until DeEntitize decodes them.
                htmlContent = _doc.DocumentNode.InnerText;
                htmlContent = HtmlEntity.DeEntitize(htmlContent);
                // Only leading and trailing "\n" characters are trimmed, while spaces, tabs and
                // "\r" are kept; for example, "\n\nHi\n" becomes "Hi".
                while (htmlContent.StartsWith("\n"))
                    htmlContent = htmlContent.Substring(1);

                while (htmlContent.EndsWith("\n"))
                    htmlContent = htmlContent.Remove(htmlContent.Length - 1);

                return htmlContent;
            }
            catch (Exception)
            {
                // Any parsing or decoding failure is reported as an empty string rather than
                // thrown.
                return String.Empty;
            }
        }

		/// <summary>
		/// htmlContent is inserted as is into the body, so it is treated as markup, while title and
		/// image go into the heading and the img src. A blank body returns an empty string even
		/// when a title is given.
		/// </summary>
		public static String GenerateHtmlContent(String htmlContent, String title, String image)
		{
			if (String.IsNullOrWhiteSpace(htmlContent))
				return String.Empty;

			return $@"
				<!DOCTYPE html>
				<html>
					<head>
						<meta name=""viewport"" content=""width=device-width, initial-scale=1.0"" >
						{HTML_STYLE}
					</head>
					<body>
                        <div id=""titleSection"">
                            <h1 id =""title"">{title}</h1>
                            <img id=""headerImage"" src=""{image}""/>
                        </div>
						{htmlContent}
					</body> 
				</html>";
		}
	}
}
