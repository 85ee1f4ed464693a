// Replacement for the ink runtime's Story: it reads ink script (not compiled JSON), in the subset
// that the game's story uses: knots, text lines, tags, once-only and sticky choices with
// [bracketed] choice-only text, gathers and diverts.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ink.Runtime
{
    /// <summary>
    /// Only text and index are public here, and item points into this stub's own parsed list; ink's
    /// Choice also exposes the path the choice leads to and the path it came from, which nothing
    /// here tracks.
    /// </summary>
    public class Choice
    {
        public string text { get; internal set; }
        public int index { get; internal set; }
        internal int item;
    }

    /// <summary>
    /// The runtime's state of a story; nothing here reads or writes it.
    /// </summary>
    public class StoryState
    {
    }

    public class StoryException : Exception
    {
        public StoryException(string message) : base(message)
        {
        }
    }

    public class Story
    {
        private enum Kind
        {
            Text,
            Divert,
            Choice,
            End
        }

        private sealed class Item
        {
            public Kind kind;
            public string text;
            public List<string> tags = new List<string>();
            public string target;
            public bool sticky;
            public bool chosen;
            public int bodyEnd;
            public int after;
            public int nextChoice = -1;
        }

        private readonly List<Item> items = new List<Item>();
        private readonly Dictionary<string, int> knots = new Dictionary<string, int>();
        private int pointer;
        private int bodyEnd = -1;
        private int afterBody = -1;

        public bool canContinue { get; private set; }
        public List<string> currentTags { get; private set; } = new List<string>();
        public List<Choice> currentChoices { get; } = new List<Choice>();

        public Story(string text)
        {
            Parse(text);
            pointer = 0;
            Settle();
        }

        /// <summary>
        /// Returns the next line with its newline, and makes its tags current.
        /// </summary>
        public string Continue()
        {
            if (!canContinue)
            {
                throw new StoryException("Can't continue - should check canContinue before calling Continue");
            }
            Item line = items[pointer];
            currentTags = new List<string>(line.tags);
            pointer++;
            Settle();
            return line.text + "\n";
        }

        public void ChooseChoiceIndex(int choiceIdx)
        {
            if (choiceIdx < 0 || choiceIdx >= currentChoices.Count)
            {
                throw new StoryException("choice out of range");
            }
            Item choice = items[currentChoices[choiceIdx].item];
            choice.chosen = true;
            pointer = currentChoices[choiceIdx].item + 1;
            bodyEnd = choice.bodyEnd;
            afterBody = choice.after;
            Settle();
        }

        /// <summary>
        /// resetCallstack is ignored, and path must be a knot's name exactly as written after ==;
        /// ink's runtime also resolves dotted knot.stitch paths.
        /// </summary>
        public void ChoosePathString(string path, bool resetCallstack = true)
        {
            if (!knots.TryGetValue(path, out int start))
            {
                throw new StoryException("Failed to find content at path '" + path + "'");
            }
            pointer = start;
            bodyEnd = -1;
            Settle();
        }

        /// <summary>
        /// Follows diverts and the ends of choice bodies until a line or a choice point.
        /// </summary>
        private void Settle()
        {
            currentChoices.Clear();
            canContinue = false;
            while (pointer >= 0)
            {
                if (pointer == bodyEnd)
                {
                    pointer = afterBody;
                    bodyEnd = -1;
                    continue;
                }
                Item item = items[pointer];
                switch (item.kind)
                {
                    case Kind.Text:
                        canContinue = true;
                        return;
                    case Kind.Divert:
                        bodyEnd = -1;
                        pointer = item.target == "END" || item.target == "DONE" ? -1 : Locate(item.target);
                        break;
                    case Kind.End:
                        pointer = -1;
                        break;
                    case Kind.Choice:
                        for (int i = pointer; i >= 0; i = items[i].nextChoice)
                        {
                            if (items[i].sticky || !items[i].chosen)
                            {
                                currentChoices.Add(new Choice { text = items[i].text, index = currentChoices.Count, item = i });
                            }
                        }
                        if (currentChoices.Count > 0)
                        {
                            return;
                        }
                        pointer = item.after;
                        break;
                }
            }
        }

        private int Locate(string knot)
        {
            if (!knots.TryGetValue(knot, out int start))
            {
                throw new StoryException("Divert target not found: '" + knot + "'");
            }
            return start;
        }

        private void Parse(string source)
        {
            var pendingTags = new List<string>();
            var block = new List<int>();

            void CloseBlock()
            {
                foreach (int i in block)
                {
                    items[i].after = items.Count;
                }
                if (block.Count > 0)
                {
                    items[block[^1]].bodyEnd = items.Count;
                }
                block.Clear();
            }

            void Add(Item item)
            {
                item.tags.InsertRange(0, pendingTags);
                pendingTags.Clear();
                items.Add(item);
            }

            void AddText(string content)
            {
                string tagless = SplitTags(content, out List<string> tags);
                string divert = null;
                int arrow = tagless.IndexOf("->", StringComparison.Ordinal);
                if (arrow >= 0)
                {
                    divert = tagless.Substring(arrow + 2).Trim();
                    tagless = tagless.Substring(0, arrow);
                }
                tagless = tagless.Trim();
                if (tagless.Length > 0)
                {
                    Add(new Item { kind = Kind.Text, text = tagless, tags = tags });
                }
                else
                {
                    pendingTags.AddRange(tags);
                }
                if (divert != null)
                {
                    Add(new Item { kind = Kind.Divert, target = divert });
                }
            }

            foreach (string raw in source.Split('\n'))
            {
                string line = raw.Trim();
                int comment = line.IndexOf("//", StringComparison.Ordinal);
                if (comment >= 0)
                {
                    line = line.Substring(0, comment).Trim();
                }
                if (line.Length == 0)
                {
                    continue;
                }
                // Only a line starting with == opens a heading here; a single = stitch line falls
                // through to plain text below, where ink would start a stitch.
                if (line.StartsWith("=="))
                {
                    CloseBlock();
                    items.Add(new Item { kind = Kind.End });
                    knots[line.Trim('=', ' ')] = items.Count;
                }
                else if (line[0] == '*' || line[0] == '+')
                {
                    string content = line.TrimStart('*', '+').Trim();
                    string shown = SplitTags(content, out List<string> tags);
                    int open = shown.IndexOf('['), close = shown.IndexOf(']');
                    string choiceText = open >= 0 && close > open ? shown.Substring(0, close).Remove(open, 1) : shown;
                    string output = open >= 0 && close > open ? shown.Substring(0, open) + shown.Substring(close + 1) : shown;
                    if (block.Count > 0)
                    {
                        items[block[^1]].bodyEnd = items.Count;
                        items[block[^1]].nextChoice = items.Count;
                    }
                    block.Add(items.Count);
                    int arrow = choiceText.IndexOf("->", StringComparison.Ordinal);
                    Add(new Item { kind = Kind.Choice, text = (arrow >= 0 ? choiceText.Substring(0, arrow) : choiceText).Trim(), sticky = line[0] == '+' });
                    if (tags.Count > 0)
                    {
                        output += " #" + string.Join(" #", tags);
                    }
                    AddText(output);
                }
                else if (line[0] == '-' && !line.StartsWith("->"))
                {
                    CloseBlock();
                    AddText(line.Substring(1));
                }
                else if (line[0] == '#')
                {
                    SplitTags(line, out List<string> tags);
                    pendingTags.AddRange(tags);
                }
                else
                {
                    AddText(line);
                }
            }
            CloseBlock();
            items.Add(new Item { kind = Kind.End });
        }

        private static string SplitTags(string content, out List<string> tags)
        {
            string[] parts = content.Split('#');
            tags = parts.Skip(1).Select(t => t.Trim()).Where(t => t.Length > 0).ToList();
            return parts[0];
        }
    }
}

namespace Ink.Parsed
{
    internal static class Placeholder
    {
    }
}
