// Starts the stand-in phone and reads its typed commands, one a line, until `exit`, the end of the
// input, or the app quits.
using Phone;

using var phone = new StandInPhone(StandInPhone.DefaultDataFolder);
while (!phone.HasQuit && Console.ReadLine() is { } line && line.Trim() != "exit")
	phone.Do(line);
