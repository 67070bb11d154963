// Starts Program: builds the boat scene and plays one round of the main loop, printing each step.
Round.Play(new BoatScene(), System.Console.WriteLine);
