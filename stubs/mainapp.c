/* Stand-in for the main application, which is another program and not part of this project.
   Each start appends a line to a log beside itself; it then stays running for the seconds
   given as its first argument, or exits at once without one. */
#include <stdio.h>
#include <stdlib.h>
#include <unistd.h>

int main(int argc, char *argv[])
{
    char logPath[4096];
    FILE *log;

    snprintf(logPath, sizeof logPath, "%s.log", argv[0]);
    log = fopen(logPath, "a");
    if (log != NULL)
    {
        fprintf(log, "started\n");
        fclose(log);
    }

    if (argc > 1)
    {
        sleep(atoi(argv[1]));
    }
    return 0;
}
