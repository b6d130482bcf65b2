// Stands in for the phone: opens the app and passes the user's commands, one a line from stdin
// (typed, or a file or a pipe, so a run can be repeated), to the Phone, printing what it shows.
using System;

namespace SeguroApp.Device
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            Console.WriteLine(Phone.Help);
            var phone = Phone.Start(out var output);
            Console.Write(output);
            while (!phone.Finished)
            {
                Console.Write("> ");
                var command = Console.ReadLine();
                if (command == null || command.Trim() == "quit")
                    break;
                if (Console.IsInputRedirected)
                    Console.WriteLine(command);
                Console.Write(phone.Do(command));
            }
        }
    }
}
