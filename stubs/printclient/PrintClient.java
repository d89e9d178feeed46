// Stand-in for printclient.jar, the maker's Java print client, which can't be had here.
// It prints the arguments it got as one list on one line, or a usage line on standard error and
// exits 1.
public class PrintClient {
    public static void main(String[] args) {
        if (args.length == 0) {
            System.err.println("usage: java -jar printclient.jar -s <document> -q ...");
            System.exit(1);
        }
        System.out.println("PrintClient stand-in got: " + java.util.Arrays.toString(args));
    }
}
