/*
 * Sends one prompt to an OpenAI-compatible chat endpoint using the stored key, model and endpoint.
 * It returns the first text part of the reply, or null when input is missing or the call fails.
 */
using OpenAI;
using OpenAI.Chat;
using System.ClientModel;
using System;

namespace Ralvitix.LogikCS.Tools
{
    public class ChatGPTApi
    {
        public string ApiKey { private get; set; }
        public string Model { get; private set; }
        /// <summary>Adresse der OpenAI-Api (Vorgabe: OpenAI selbst).</summary>
        public Uri Endpoint { get; set; } = new Uri("https://api.openai.com/v1");

        public ChatGPTApi(string apikey)
        {
            ApiKey = apikey;
            Model = "gpt-4o";
        }

        public string Ask(string prompt)
        {
            // A missing key or prompt returns null before any client is built.
            if (string.IsNullOrEmpty(ApiKey) || string.IsNullOrEmpty(prompt)) return null;

            var chatClient = new ChatClient(Model, new ApiKeyCredential(ApiKey), new OpenAIClientOptions { Endpoint = Endpoint });

            try
            {
                ChatCompletion completion = chatClient.CompleteChat(prompt);
                // If the reply has no content parts, this throws, and the catch turns that into
                // null.
                return completion.Content[0].Text;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                return null;
            }
        }
    }
}
