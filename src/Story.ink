// The game's dialogue, in ink script. InkManager reads it as its story asset; each knot belongs to
// one dialogue of the scenes.
-> DONE

=== overworld_intro ===
# speaker: Narrator
The rain has stopped, but the street still hums with neon.
Somewhere ahead, someone is waiting for you.
-> DONE

=== narrative_end ===
The street is quiet now.
-> DONE

=== npc_greeting ===
Hey, detective. Over here. # speaker: Mira # portrait: mira_neutral # sound: blip
They say you see what others miss. # speaker: Mira
* [Who says that?]
    Everyone on this street, for a start. # speaker: Mira # portrait: mira_happy
* [I just look closer.]
    Then look closer at the old gallery. # speaker: Mira # sound: chime
- Come back if you find anything. # speaker: Mira
-> DONE

=== npc_later ===
Still here? The gallery is past the door. # speaker: Mira # portrait: mira_neutral
-> DONE

=== npc_end ===
Mira is watching the street. # speaker: Narrator
-> DONE

=== sign ===
GALLERY - CLOSED FOR RENOVATION
Someone has scratched a small eye into the paint.
-> DONE

=== painting_first ===
A portrait of the gallery's owner. # speaker: You
The frame has been moved recently. # speaker: You
-> DONE

=== painting_again ===
The owner's eyes seem to follow you. # speaker: You
-> DONE

=== clue_one ===
A smear of blue paint on the floor. # speaker: You # sound: chime
-> DONE

=== clue_two ===
A torn ticket stub, dated last night. # speaker: You # sound: chime
-> DONE

=== interior_intro ===
# speaker: Narrator
The back room smells of turpentine and dust.
-> DONE

=== guard_first ===
You're not supposed to be back here. # speaker: Guard # portrait: guard # sound: blip
+ [I'm with the police.]
    Then show me a badge. # speaker: Guard
+ [I'm lost.]
    The exit is behind you. # speaker: Guard
- Make it quick. # speaker: Guard
-> DONE

=== guard_second ===
Found what you were looking for? # speaker: Guard # portrait: guard
-> DONE

=== guard_end ===
The guard ignores you. # speaker: Guard
-> DONE

=== terminal_first ===
LOGIN: curator
LAST ACCESS: 02:14 AM
-> DONE

=== terminal_again ===
The terminal has locked itself.
-> DONE
