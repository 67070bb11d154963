// Starts Program: builds the boat scene and plays one round of the main loop, printing each step.
// The journal writes under the user's Documents folder, which a Linux home may not have yet.
System.IO.Directory.CreateDirectory(System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile), "Documents"));
Round.Play(new BoatScene(), System.Console.WriteLine);
