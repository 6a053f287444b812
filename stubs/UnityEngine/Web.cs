// Stand-in for Unity's WWW and WWWForm, not Unity: real HTTP, a GET of the url or a POST of the form's fields.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal Dictionary<string, string> fields = new Dictionary<string, string>();

        public void AddField(string fieldName, string value)
        {
            fields[fieldName] = value;
        }
    }

    public class WWW
    {
        static readonly HttpClient client = new HttpClient();
        readonly Task loading;

        public WWW(string url, WWWForm form = null)
        {
            loading = Load(url, form);
        }

        public bool isDone { get { return loading.IsCompleted; } }
        public string error { get; private set; }
        public byte[] bytes { get; private set; }
        public string text { get { return Encoding.UTF8.GetString(bytes); } }

        // a PNG's size, read from its header
        public Texture texture
        {
            // Unity decodes PNG or JPG data into a Texture2D; here only the two PNG size fields
            // are read, so JPG data gives meaningless sizes.
            get { return bytes.Length < 24 ? null : new Texture { width = BinaryPrimitives.ReadInt32BigEndian(bytes.AsSpan(16)), height = BinaryPrimitives.ReadInt32BigEndian(bytes.AsSpan(20)) }; }
        }

        async Task Load(string url, WWWForm form)
        {
            try
            {
                HttpResponseMessage response = form == null ? await client.GetAsync(url) : await client.PostAsync(url, new FormUrlEncodedContent(form.fields));
                bytes = await response.Content.ReadAsByteArrayAsync();
                if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e)
            {
                bytes = new byte[0];
                error = e.Message;
            }
        }
    }
}
